// Stand-in for the maker's framework (TraderX.Core): loads a value once and shares it.
namespace TraderX.Core.Components.UI;

public class LazyWrapper<T>
{
    private readonly Func<Task<T>> _load;
    private readonly Action<T> _store;
    private readonly Func<T> _read;
    private Task<T> _loading;

    public LazyWrapper(Func<Task<T>> load, Action<T> store, Func<T> read)
    {
        _load = load;
        _store = store;
        _read = read;
    }

    /// <summary>
    /// Answers from the store when it holds a value; otherwise every caller awaits the same load.
    /// </summary>
    public Task<T> LazyGet()
    {
        var stored = _read();
        if (stored != null)
            return Task.FromResult(stored);
        return _loading ??= Load();
    }

    private async Task<T> Load()
    {
        try
        {
            var value = await _load();
            _store(value);
            return value;
        }
        finally
        {
            _loading = null;
        }
    }
}
