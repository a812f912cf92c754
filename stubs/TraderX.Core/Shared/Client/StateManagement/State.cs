// Stand-in for the maker's framework (TraderX.Core): one observable piece of client state.
using System.Text.Json;
using Blazored.LocalStorage;
using TraderX.Core.Shared.Serialization;

namespace TraderX.Core.Shared.Client.StateManagement;

public class State<T> : IStateMonitor
{
    private T _item;
    private bool _persist;
    private string _key;
    private ISyncLocalStorageService _storage;
    private ICookieStorage _cookies;

    public State()
    {
    }

    public State(T item)
    {
        _item = item;
        IsInitialized = true;
    }

    /// <summary>
    /// Raised after the item changes and when a load starts or ends.
    /// </summary>
    public event Action Changed;

    public bool IsLoading { get; private set; }

    public bool IsInitialized { get; private set; }

    public T GetItem() => _item;

    public void SetItem(T item)
    {
        _item = item;
        IsInitialized = true;
        Save();
        Changed?.Invoke();
    }

    /// <summary>
    /// Marks the state as loading until the task ends, then stores its result.
    /// </summary>
    public async Task SetItemAsync(Task<T> load)
    {
        IsLoading = true;
        Changed?.Invoke();
        try
        {
            _item = await load;
            IsInitialized = true;
            Save();
        }
        finally
        {
            IsLoading = false;
            Changed?.Invoke();
        }
    }

    /// <summary>
    /// A persisted state keeps its item in local storage under its owner's key ("AuthState.Token")
    /// and takes it back from there when persistence is switched on. A copy goes to a cookie of
    /// the same name, so that requests to the host carry it too.
    /// </summary>
    public void Persist(bool persist)
    {
        _persist = persist;
        if (!persist || _storage == null || !_storage.ContainKey(_key))
            return;
        try
        {
            _item = _storage.GetItem<T>(_key);
            IsInitialized = true;
            _cookies?.SetItem(_key, _item);
        }
        catch (JsonException)
        {
            _storage.RemoveItem(_key);
        }
    }

    internal void Attach(ISyncLocalStorageService storage, ICookieStorage cookies, string key)
    {
        _storage = storage;
        _cookies = cookies;
        _key = key;
    }

    private void Save()
    {
        if (!_persist || _storage == null)
            return;
        if (_item == null)
        {
            _storage.RemoveItem(_key);
            _cookies?.RemoveItem(_key);
        }
        else
        {
            _storage.SetItem(_key, _item);
            _cookies?.SetItem(_key, _item);
        }
    }
}
