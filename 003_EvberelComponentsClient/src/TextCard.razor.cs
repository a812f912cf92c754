using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// A card with content only, no title row, in a light, dark or transparent style.
/// </summary>
public partial class TextCard : ComponentBase
{
    [Parameter]
    public RenderFragment? CardContent { get; set; }

    /// <summary>
    /// Added to the content element, next to its padding class.
    /// </summary>
    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public bool Dark { get; set; }

    /// <summary>
    /// No background or border, so the content sits on the page; wins over Dark.
    /// </summary>
    [Parameter]
    public bool Transparent { get; set; }

    private string _class => Transparent ? "text-card--transparent" : Dark ? "evberel-card--dark" : "";
}
