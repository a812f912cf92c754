/*
 * Renders a fixed loading placeholder made of skeleton shapes in a row: a 24px square beside a
 * column of two 12px-high bars, 64px and 128px wide.
 */
using Evberel.Ecommerce.Client.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Orders.Components {
    public class LoadingActions : ComponentBase {
        /// <summary>
        /// Takes no parameters or state, so every render produces the same markup.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex gap-1 align-items-center py-2");
            builder.OpenComponent<Skeleton>(2);
            builder.AddAttribute(3, "Height", "24px");
            builder.AddAttribute(4, "Width", "24px");
            builder.CloseComponent();
            // This inner column stacks the two bars with gap-1 beside the square.
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex flex-column gap-1");
            builder.OpenComponent<Skeleton>(8);
            builder.AddAttribute(9, "Height", "12px");
            builder.AddAttribute(10, "Width", "64px");
            builder.CloseComponent();
            builder.OpenComponent<Skeleton>(12);
            builder.AddAttribute(13, "Height", "12px");
            builder.AddAttribute(14, "Width", "128px");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
