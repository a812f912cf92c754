using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// Draws the inner SVG elements of an icon (for example a constant of Icons) inside an svg element
/// of Size by Size pixels.
/// </summary>
public partial class Icon : ComponentBase
{
    private const string DefaultViewBox = "0 0 24 24";

    /// <summary>
    /// Inner SVG markup only, without the outer svg element; it is written out unescaped.
    /// </summary>
    [Parameter]
    public string? Markup { get; set; }

    [Parameter]
    public int Size { get; set; } = 24;

    /// <summary>
    /// Most icons draw in a 24 unit square; icons drawn on another scale pass their own box.
    /// </summary>
    [Parameter]
    public string? ViewBox { get; set; }

    private string _viewBox => string.IsNullOrWhiteSpace(ViewBox) ? DefaultViewBox : ViewBox;
}
