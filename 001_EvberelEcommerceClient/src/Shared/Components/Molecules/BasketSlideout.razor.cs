/*
 * Renders a div with the basket-slideout CSS class around a single CartSummary component. No
 * parameters or state are passed to it, so the panel shows whatever CartSummary renders by itself.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evberel.Ecommerce.Client.Pages.Checkout.Components;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;

public class BasketSlideout : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "basket-slideout");
        builder.AddAttribute(2, "b-r6wz3zfluh");
        builder.OpenComponent<CartSummary>(3);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
