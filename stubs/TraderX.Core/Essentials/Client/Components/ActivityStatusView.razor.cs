// Stand-in for the maker's framework (TraderX.Core): shows Initializing until the monitored work has
// finished once, Loading while it runs again (unless SuppressReloadingState), and Loaded otherwise;
// a monitor whose work has not started yet shows Loaded where there is no Initializing.
using Microsoft.AspNetCore.Components;
using TraderX.Core.Shared.Client.StateManagement;

namespace TraderX.Core.Essentials.Client.Components;

public partial class ActivityStatusView
{
    private IStateMonitor _subscribed;

    [Parameter] public IStateMonitor Monitor { get; set; }

    [Parameter] public RenderFragment Initializing { get; set; }

    [Parameter] public RenderFragment Loading { get; set; }

    [Parameter] public RenderFragment Loaded { get; set; }

    /// <summary>
    /// Keeps Loaded on screen while work that has finished before runs again.
    /// </summary>
    [Parameter] public bool SuppressReloadingState { get; set; }

    /// <summary>
    /// A missing fragment falls back to the next one: Initializing, then Loading, then Loaded; a
    /// missing Initializing falls back to Loading only while the first work runs, so the view of an
    /// action not taken yet (a form not sent) shows Loaded.
    /// </summary>
    private RenderFragment CurrentFragment
    {
        get
        {
            if (Monitor == null)
                return Loaded;
            if (!Monitor.IsInitialized)
                return Initializing ?? (Monitor.IsLoading ? Loading : null) ?? Loaded;
            if (Monitor.IsLoading && !SuppressReloadingState)
                return Loading ?? Loaded;
            return Loaded;
        }
    }

    protected override void OnParametersSet()
    {
        if (ReferenceEquals(_subscribed, Monitor))
            return;
        if (_subscribed != null)
            _subscribed.Changed -= OnMonitorChanged;
        _subscribed = Monitor;
        if (_subscribed != null)
            _subscribed.Changed += OnMonitorChanged;
    }

    private void OnMonitorChanged() => InvokeAsync(StateHasChanged);

    public void Dispose()
    {
        if (_subscribed != null)
            _subscribed.Changed -= OnMonitorChanged;
    }
}
