// Stand-in for the Blazored.SessionStorage package: ISessionStorageService over window.sessionStorage.
using System.Text.Json;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage;

public class SessionStorageService : ISessionStorageService
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    private readonly IJSRuntime _js;

    public SessionStorageService(IJSRuntime js)
    {
        _js = js;
    }

    /// <summary>
    /// A stored string that is not JSON (one written by other script) comes back as it stands.
    /// </summary>
    public async ValueTask<T> GetItemAsync<T>(string key)
    {
        var stored = await _js.InvokeAsync<string>("sessionStorage.getItem", key);
        if (stored == null)
            return default;
        try
        {
            return JsonSerializer.Deserialize<T>(stored, Json);
        }
        catch (JsonException) when (typeof(T) == typeof(string))
        {
            return (T)(object)stored;
        }
    }

    public async ValueTask SetItemAsync<T>(string key, T data)
    {
        await _js.InvokeVoidAsync("sessionStorage.setItem", key, JsonSerializer.Serialize(data, Json));
    }

    public async ValueTask RemoveItemAsync(string key)
    {
        await _js.InvokeVoidAsync("sessionStorage.removeItem", key);
    }
}
