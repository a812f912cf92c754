using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;

/// <summary>
/// A button showing only an icon. With an Href it renders as a link instead, unless disabled, so
/// a disabled icon link cannot be followed.
/// </summary>
public partial class IconButton : ComponentBase
{
    [Parameter]
    public string? Markup { get; set; }

    [Parameter]
    public int Size { get; set; } = 24;

    [Parameter]
    public EventCallback<MouseEventArgs> OnClick { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public string? Href { get; set; }

    /// <summary>
    /// Applied to the element around the icon, e.g. to rotate or colour it.
    /// </summary>
    [Parameter]
    public string? IconClass { get; set; }
}
