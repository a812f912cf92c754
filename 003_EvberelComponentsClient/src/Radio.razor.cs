using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// One radio button with its label. Radios sharing a Name form a group; the host keeps which one
/// is checked.
/// </summary>
public partial class Radio : ComponentBase
{
    [Parameter]
    public string? Name { get; set; }

    [Parameter]
    public bool Checked { get; set; }

    /// <summary>
    /// Raised with true when the user picks this radio. The browser unchecks the others of the
    /// group itself; their hosts learn of it through their own state.
    /// </summary>
    [Parameter]
    public EventCallback<bool> CheckedChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    private async Task HandleChange(ChangeEventArgs _)
    {
        // A radio only raises change when it becomes checked.
        Checked = true;
        await CheckedChanged.InvokeAsync(true);
    }
}
