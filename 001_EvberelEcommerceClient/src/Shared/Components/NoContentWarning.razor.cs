/*
 * Renders a centered message in red text, followed by a full-width centered row that holds
 * whatever child content the caller supplies.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Shared.Components;
public class NoContentWarning : ComponentBase
{
    [Parameter]
    public string Message { get; set; } = default!;

    [Parameter]
    public RenderFragment ChildContent { get; set; } = default!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // text-danger colours the message, and the padding separates it from the row below.
        __builder.AddAttribute(1, "class", "text-center p-5 text-danger");
        __builder.OpenComponent<Evberel.Components.Client.Text>(2);
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.AddContent(4, Message);
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(5, "\r\n");
        // This wrapper div is always rendered, even when no ChildContent is given.
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "d-flex w-100 justify-content-center");
        __builder.AddContent(8, ChildContent);
        __builder.CloseElement();
    }
}
