/*
 * Wraps whatever child content it is given in a single div with the flow class, giving the steps
 * of product selection one shared, styled container.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection
{
    public class Flow : ComponentBase
    {   
        [Parameter, EditorRequired] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "flow");
            builder.AddAttribute(2, "b-i3f22hi8x3");
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }
    }
}
