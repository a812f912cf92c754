using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client.Components.Atoms;

/// <summary>
/// The dimmed layer behind a dialog's content. The content is always rendered; IsOpen only adds
/// the open modifier that shows the layer.
/// </summary>
public partial class Scrim : ComponentBase
{
    [Parameter]
    public bool IsOpen { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }
}
