using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

/// <summary>
/// One basket line as the cart shows it: name and price, start date, reservations, bundle
/// components, rental package, quantity, payment plan and errors, followed by the line's add-ons.
/// Each action (remove, change start date, change rental package, remove payment plan) appears
/// only when the parent binds its callback; the parent does the work.
/// </summary>
public partial class CartSummaryLine
{
    private const string RemoveIconMarkup = "<path fill=\"none\" d=\"M0 0h24v24H0z\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"m6 17.998 12-12m0 12-12-12\"/>";
    private const string EditIconMarkup = "<path fill=\"currentColor\" d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25ZM20.71 7.04a1 1 0 0 0 0-1.41l-2.34-2.34a1 1 0 0 0-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83Z\"/>";

    [Parameter]
    public BasketLineInfo Line { get; set; }

    /// <summary>
    /// Stacks the price under the name and uses the smaller text styles, for narrow places such
    /// as the basket slide-out.
    /// </summary>
    [Parameter]
    public bool IsCompact { get; set; }

    /// <summary>
    /// Disables the line's actions while the basket is being changed.
    /// </summary>
    [Parameter]
    public bool IsLoading { get; set; }

    /// <summary>
    /// Adds the payment plan's instalments under the plan row.
    /// </summary>
    [Parameter]
    public bool ShowPaymentPlanDetails { get; set; }

    /// <summary>
    /// When set, add-ons start on their parent's date, so their own date cannot be changed.
    /// </summary>
    [Parameter]
    public bool AddonProductRequiresSameFixedStartDateAsParentProduct { get; set; }

    /// <summary>
    /// Raised with the line or add-on to remove.
    /// </summary>
    [Parameter]
    public EventCallback<BasketLineInfo> RemoveLineCallback { get; set; }

    /// <summary>
    /// Raised with the id of the line whose payment plan is removed.
    /// </summary>
    [Parameter]
    public EventCallback<string> OnRemovePaymentPlanCallback { get; set; }

    [Parameter]
    public EventCallback<BasketLineInfo> OnEditFixedStartDateCallback { get; set; }

    /// <summary>
    /// Raised with the line's current package and the packages it may switch to.
    /// </summary>
    [Parameter]
    public EventCallback<(UpdateRentalPackageRequest, Dictionary<int, string>)> OnEditRentalPackageCallback { get; set; }

    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    [Inject]
    private IStringLocalizer<CartSummaryLine> _localizer { get; set; }

    private IEnumerable<AddOnLineInfo> _addOns => Line switch
    {
        TicketLineInfo ticket => ticket.AddOns ?? new List<AddOnLineInfo>(),
        GuestRequiredProductLineInfo guestLine => guestLine.AddOns ?? new List<AddOnLineInfo>(),
        _ => Enumerable.Empty<AddOnLineInfo>()
    };

    /// <summary>
    /// "Product - Variant", or the product name alone when there is no variant.
    /// </summary>
    private static string GetLineName(BasketLineInfo line)
    {
        return string.IsNullOrWhiteSpace(line.VariantName) ? line.ProductName : $"{line.ProductName} - {line.VariantName}";
    }

    private bool CanEditStartDate(BasketLineInfo line, bool isAddOn)
    {
        return OnEditFixedStartDateCallback.HasDelegate
               && line.FixedStartDate.HasValue
               && !(isAddOn && AddonProductRequiresSameFixedStartDateAsParentProduct);
    }

    /// <summary>
    /// Offered only when the line has a package and at least one other to switch to.
    /// </summary>
    private bool CanEditRentalPackage(BasketLineInfo line)
    {
        return OnEditRentalPackageCallback.HasDelegate
               && line.RentalPackageId.HasValue
               && line.RentalPackageOptions is { Count: > 1 };
    }

    private Task RemoveLine(BasketLineInfo line)
    {
        return RemoveLineCallback.InvokeAsync(line);
    }

    private Task EditStartDate(BasketLineInfo line)
    {
        return OnEditFixedStartDateCallback.InvokeAsync(line);
    }

    private Task EditRentalPackage(BasketLineInfo line)
    {
        var request = new UpdateRentalPackageRequest
        {
            LineId = line.LineId,
            RentalPackageId = line.RentalPackageId!.Value
        };
        return OnEditRentalPackageCallback.InvokeAsync((request, line.RentalPackageOptions));
    }

    private Task RemovePaymentPlan(BasketLineInfo line)
    {
        return OnRemovePaymentPlanCallback.InvokeAsync(line.LineId);
    }
}
