using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// A horizontal rule, optionally broken by a short text such as "OR".
/// </summary>
public partial class Divider : ComponentBase
{
    /// <summary>
    /// Shown between two line segments, or at the start of the line with AlignTextToLeft.
    /// </summary>
    [Parameter]
    public string? CenterText { get; set; }

    [Parameter]
    public bool AlignTextToLeft { get; set; }

    [Parameter]
    public bool DashedLine { get; set; }

    [Parameter]
    public bool Thin { get; set; }

    /// <summary>
    /// A lighter line colour.
    /// </summary>
    [Parameter]
    public bool Subtle { get; set; }

    [Parameter]
    public string? Class { get; set; }

    private string _class => string.Join(' ', new[]
    {
        Thin ? "divider--thin" : "",
        Subtle ? "divider--subtle" : "",
        DashedLine ? "divider--dashed" : "",
        AlignTextToLeft ? "divider--text-left" : "",
        Class ?? ""
    }.Where(c => c.Length > 0));
}
