// Stand-in for the maker's framework (TraderX.Core): shares the loading state of the managed content below it.
using Microsoft.AspNetCore.Components;

namespace TraderX.Core.ContentManagement.Client.Components;

/// <summary>
/// Cascades itself; every TraderLayout and ContentSlot below counts its loads here.
/// </summary>
public partial class ContentManagementHelper
{
    private int _pending;

    [Parameter] public RenderFragment ChildContent { get; set; }

    public bool IsLoading => _pending > 0;

    /// <summary>
    /// Raised when the first load starts and when the last one ends.
    /// </summary>
    public event Action LoadingChanged;

    public void BeginLoad()
    {
        if (_pending++ == 0)
            LoadingChanged?.Invoke();
    }

    public void EndLoad()
    {
        if (_pending > 0 && --_pending == 0)
            LoadingChanged?.Invoke();
    }
}
