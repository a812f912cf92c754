// Stand-in for the maker's framework (TraderX.Core): ICookieStorage over document.cookie; strings
// as they are, other values as JSON, URL-encoded, in session cookies on path "/".
using System.Text.Json;
using Microsoft.JSInterop;
using TraderX.Core.Shared.Serialization;

namespace TraderX.Core.Essentials.Client.Serialization;

public class CookieStorage : ICookieStorage
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    private readonly IJSInProcessRuntime _js;

    public CookieStorage(IJSRuntime js)
    {
        // Cookies are read and written synchronously, which only the in-browser runtime allows.
        _js = js as IJSInProcessRuntime;
    }

    /// <summary>
    /// A missing cookie gives default(T); for a string, a value that is not JSON is the string.
    /// </summary>
    public T GetItem<T>(string key)
    {
        var raw = Read(key);
        if (raw == null)
            return default;
        try
        {
            return JsonSerializer.Deserialize<T>(raw, Json);
        }
        catch (JsonException) when (typeof(T) == typeof(string))
        {
            return (T)(object)raw;
        }
        catch (JsonException)
        {
            return default;
        }
    }

    public void SetItem<T>(string key, T value)
    {
        var text = value as string ?? JsonSerializer.Serialize(value, Json);
        Write($"{Uri.EscapeDataString(key)}={Uri.EscapeDataString(text)}; path=/; samesite=lax");
    }

    public void RemoveItem(string key)
    {
        Write($"{Uri.EscapeDataString(key)}=; path=/; max-age=0; samesite=lax");
    }

    private string Read(string key)
    {
        var cookies = _js?.GetValue<string>("document.cookie");
        if (string.IsNullOrEmpty(cookies))
            return null;
        foreach (var pair in cookies.Split(';'))
        {
            var separator = pair.IndexOf('=');
            if (separator < 0)
                continue;
            if (Uri.UnescapeDataString(pair[..separator].Trim()) == key)
                return Uri.UnescapeDataString(pair[(separator + 1)..].Trim());
        }
        return null;
    }

    private void Write(string cookie) => _js?.SetValue("document.cookie", cookie);
}
