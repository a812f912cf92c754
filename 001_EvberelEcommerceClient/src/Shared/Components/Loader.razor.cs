/*
 * Shows a Bootstrap spinner with a message, either side by side or stacked vertically.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Shared.Components;
public class Loader : ComponentBase
{
    [Parameter]
    public string Message { get; set; } = default!;

    [Parameter]
    public bool SameLine { get; set; } = false;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // With SameLine, the message comes first with right margin and the spinner follows in a
        // row. Otherwise the spinner sits above the message in a centered column.
        if (SameLine)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "d-flex align-items-center");
            __builder.OpenElement(2, "p");
            __builder.AddAttribute(3, "class", "mb-0 me-3");
            __builder.AddContent(4, Message);
            __builder.CloseElement();
            // The spinner is fixed markup with role="status". Only the message text changes.
            __builder.AddMarkupContent(5, "\r\n\t\t<div class=\"spinner-border\" role=\"status\"></div>");
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "d-flex align-items-center flex-column");
            __builder.AddMarkupContent(8, "<div class=\"spinner-border\" role=\"status\"></div>\r\n\t\t");
            __builder.OpenElement(9, "p");
            __builder.AddAttribute(10, "class", "mb-0");
            __builder.AddContent(11, Message);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
