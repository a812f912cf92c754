// Stand-in for the maker's framework (TraderX.Core): renders one fragment per render mode.
using Microsoft.AspNetCore.Components;

namespace TraderX.Core.Shared.Client.RenderMode;

public partial class OnRender
{
    [Inject] private IRenderMode Mode { get; set; }

    /// <summary>
    /// Shown while prerendering on the server.
    /// </summary>
    [Parameter] public RenderFragment Server { get; set; }

    /// <summary>
    /// Shown once the app runs in the browser.
    /// </summary>
    [Parameter] public RenderFragment Client { get; set; }
}
