/*
 * Holds the parameters for showing one cart product: its name, its answers, and an optional
 * quantity and start date, with a flag that controls showing the date. It also injects a
 * localizer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public partial class CartProductComponent
{
    [Parameter]
    public string ProductName { get; set; }
    [Parameter]
    public List<string> Answers { get; set; } = new List<string>();
    [Parameter]
    public int? Quantity { get; set; } = null;
    [Parameter]
    public DateTime? StartDate { get; set; }
    [Parameter]
    public bool ShowStartDate { get; set; }
    [Inject]
    private IStringLocalizer<CartProductComponent> _localizer { get; set; }
}
