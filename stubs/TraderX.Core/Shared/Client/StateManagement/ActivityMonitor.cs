// Stand-in for the maker's framework (TraderX.Core): follows the tasks a component runs, so that a
// view can show a loader while they run.
namespace TraderX.Core.Shared.Client.StateManagement;

public class ActivityMonitor : IStateMonitor
{
    private int _running;
    private bool _isLoading;

    public event Action Changed;

    public bool IsInitialized { get; private set; }

    /// <summary>
    /// True while a task runs. Setting it by hand marks work that runs elsewhere; setting it back
    /// to false counts as that work having finished.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value)
                return;
            _isLoading = value;
            if (!value)
                IsInitialized = true;
            Changed?.Invoke();
        }
    }

    public async Task RunTask(Task task)
    {
        Start();
        try
        {
            await task;
        }
        finally
        {
            OnActiveTaskCompleted();
        }
    }

    public async Task<T> RunTask<T>(Task<T> task)
    {
        Start();
        try
        {
            return await task;
        }
        finally
        {
            OnActiveTaskCompleted();
        }
    }

    /// <summary>
    /// Ends one running task; the monitor stops loading when none is left. A caller that leaves
    /// the page before its task returns calls this to drop the loader at once.
    /// </summary>
    public void OnActiveTaskCompleted()
    {
        if (_running > 0)
            _running--;
        if (_running == 0)
        {
            IsInitialized = true;
            _isLoading = false;
            Changed?.Invoke();
        }
    }

    private void Start()
    {
        _running++;
        _isLoading = true;
        Changed?.Invoke();
    }
}
