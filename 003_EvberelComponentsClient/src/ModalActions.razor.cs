using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// The row of buttons at the foot of a modal's content.
/// </summary>
public partial class ModalActions : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }
}
