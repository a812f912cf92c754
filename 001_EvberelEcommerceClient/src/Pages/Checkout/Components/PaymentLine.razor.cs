/*
 * Renders one list item of a payment summary, placing its child content in a full-width flex row
 * with the caller's extra classes.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class PaymentLine : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "li");
            // `Class` is prepended, and each line except the last gets `payment-line__border`. For
            // example, `Class` "total" with `Last` true yields "total py-2 … w-100 " with no
            // border class.
            __builder.AddAttribute(1, "class", Class + " py-2 text-decoration-none d-flex justify-content-between w-100 " + (!Last ? "payment-line__border" : ""));
            __builder.AddAttribute(2, "b-3kra85e90h");
            __builder.AddContent(3, ChildContent);
            __builder.CloseElement();
        }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool Last { get; set; }

        [Parameter]
        public string Class { get; set; } = "";
    }
}
