// Stand-in for the maker's framework (TraderX.Core): a progress bar over the page while managed content loads.
using Microsoft.AspNetCore.Components;

namespace TraderX.Core.ContentManagement.Client.Components;

/// <summary>
/// Shows a thin bar at the top of the window (styled by content-management.css, which
/// ContentManagementProvider loads) while any TraderLayout or ContentSlot under the cascading
/// ContentManagementHelper is loading.
/// </summary>
public partial class OverrideLoadingComponent
{
    private ContentManagementHelper _subscribed;

    [CascadingParameter] private ContentManagementHelper Helper { get; set; }

    protected override void OnParametersSet()
    {
        if (_subscribed == Helper)
            return;
        if (_subscribed != null)
            _subscribed.LoadingChanged -= OnLoadingChanged;
        _subscribed = Helper;
        if (_subscribed != null)
            _subscribed.LoadingChanged += OnLoadingChanged;
    }

    private void OnLoadingChanged() => InvokeAsync(StateHasChanged);

    public void Dispose()
    {
        if (_subscribed != null)
            _subscribed.LoadingChanged -= OnLoadingChanged;
    }
}
