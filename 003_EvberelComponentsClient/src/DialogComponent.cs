using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// Base for components that show themselves in a Dialog. The host owns the open state: it passes
/// IsOpen and closes the dialog when OnRequestClose is raised.
/// </summary>
public abstract class DialogComponent : ComponentBase
{
    [Parameter, EditorRequired]
    public bool IsOpen { get; set; }

    [Parameter]
    public EventCallback OnRequestClose { get; set; }
}
