/*
 * Wraps ChildContent in a div with the class accordion__item, adding no state or behaviour of its
 * own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client;
public class AccordionItem : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "accordion__item");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
