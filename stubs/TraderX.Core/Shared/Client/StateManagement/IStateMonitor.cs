// Stand-in for the maker's framework (TraderX.Core): something whose loading a view can follow.
namespace TraderX.Core.Shared.Client.StateManagement;

public interface IStateMonitor
{
    /// <summary>
    /// Work is running now.
    /// </summary>
    bool IsLoading { get; }

    /// <summary>
    /// The work has finished at least once.
    /// </summary>
    bool IsInitialized { get; }

    /// <summary>
    /// Raised when IsLoading or IsInitialized may have changed.
    /// </summary>
    event Action Changed;
}
