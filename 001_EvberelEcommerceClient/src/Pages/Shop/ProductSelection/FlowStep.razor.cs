/*
 * Wraps its child content in a div with the flow-step class and captures that div as ContainerRef,
 * so code holding this component can reach the rendered element.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection
{
    public class FlowStep : ComponentBase
    {
        [Parameter, EditorRequired] public RenderFragment ChildContent { get; set; }

        public ElementReference ContainerRef { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "flow-step");
            builder.AddAttribute(2, "b-vz4tkpofg9");
            // ContainerRef is filled in only after the div has rendered, so before the first
            // render it holds a default reference.
            builder.AddElementReferenceCapture(3, value => ContainerRef = value);
            builder.AddContent(4, ChildContent);
            builder.CloseElement();
        }
    }
}
