/*
 * Renders a Bootstrap dropdown whose toggle button shows the current Quantity. The menu lists
 * every whole number from 0 to MaxQuantity inclusive, which is 11 items with the default of 10.
 * Picking an item only raises QuantityChanged and never assigns Quantity, so the shown value
 * changes only when the parent passes a new Quantity back, as the Quantity/QuantityChanged pair
 * allows with @bind-Quantity.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class BasketQuantitySelector : ComponentBase
{
    [Parameter]
    public int Quantity { get; set; }

    [Parameter]
    public EventCallback<int> QuantityChanged { get; set; }

    [Parameter]
    public int MaxQuantity { get; set; } = 10;

    [Parameter]
    public string ButtonClass { get; set; } = "btn-outline-primary";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dropdown");

        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "class", $"btn {ButtonClass} dropdown-toggle");
        builder.AddAttribute(4, "type", "button");
        builder.AddAttribute(5, "id", "dropdownProductQuantity");
        // Bootstrap's dropdown script opens and closes the menu through this attribute; no C#
        // state tracks whether it is open.
        builder.AddAttribute(6, "data-bs-toggle", "dropdown");
        builder.AddAttribute(7, "aria-expanded", "false");
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "me-3");
        builder.AddContent(10, Quantity);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(11, "ul");
        builder.AddAttribute(12, "class", "dropdown-menu basket-quantity-selector__dropdown-size");
        builder.AddAttribute(13, "aria-labelledby", "dropdownProductQuantity");
        for (int i = 0; i <= MaxQuantity; i++)
        {
            // Each click handler needs its own copy of the counter; capturing i directly would
            // give every item MaxQuantity + 1, the value left after the loop.
            int qty = i;
            builder.OpenElement(14, "li");
            builder.AddAttribute(15, "class", "dropdown-item " + (Quantity == qty ? "active" : ""));
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleQuantityChanged(qty)));
            builder.AddContent(17, qty);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    private async Task HandleQuantityChanged(int quantity)
    {
        await QuantityChanged.InvokeAsync(quantity);
    }
}
