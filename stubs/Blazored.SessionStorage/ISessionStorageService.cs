// Stand-in for the Blazored.SessionStorage package: the browser's session storage, values as JSON.
namespace Blazored.SessionStorage;

public interface ISessionStorageService
{
    /// <summary>
    /// Gives default(T) when the key is not stored.
    /// </summary>
    ValueTask<T> GetItemAsync<T>(string key);

    ValueTask SetItemAsync<T>(string key, T data);

    ValueTask RemoveItemAsync(string key);
}
