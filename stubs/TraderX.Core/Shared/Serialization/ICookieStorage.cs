// Stand-in for the maker's framework (TraderX.Core): typed values kept in browser cookies.
namespace TraderX.Core.Shared.Serialization;

public interface ICookieStorage
{
    T GetItem<T>(string key);

    void SetItem<T>(string key, T value);

    void RemoveItem(string key);
}
