/*
 * Renders one guest's product card in the shop's product-selection flow. All of its data comes
 * from a cascaded ProductSelectionContext and that context's current ProductSelectionState.
 * BuildRenderTree is written by hand. It draws a header with the guest's name, running price,
 * collapse toggle and remove button. When expanded, it adds the variant line and any payment-plan,
 * rental-package, event, included-products, add-on, start-date and validation sections. User
 * actions go to handler methods that forward to the context. Quantity, payment-plan and start-date
 * changes run through one shared ActivityMonitor, whose IsLoading flag the render reads to swap
 * the price for a skeleton and to pass loading flags to child controls.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.Helpers;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.ViewModel.Shared.Helpers;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.Shared.Client.StateManagement;
using Microsoft.AspNetCore.Components.Web;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection.Components;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

public class GuestProductSelector : ComponentBase
{
    /// <summary>
    /// SVG path markup handed to IconButton as its Markup. The fill is currentColor, so the icon
    /// takes the surrounding text colour.
    /// </summary>
    private const string ChevronDownIcon = "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M2.469 6.969a.75.75 0 0 1 1.062 0L12 15.439l8.469-8.47a.75.75 0 1 1 1.062 1.062l-9 9a.75.75 0 0 1-1.062 0l-9-9a.75.75 0 0 1 0-1.062Z\" clip-rule=\"evenodd\"/>";

    private const string ChevronUpIcon = "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M21.531 17.031a.751.751 0 0 1-1.062 0L12 8.561l-8.469 8.47a.752.752 0 0 1-1.282-.531.751.751 0 0 1 .22-.531l9-9a.75.75 0 0 1 1.062 0l9 9a.75.75 0 0 1 0 1.062Z\" clip-rule=\"evenodd\"/>";

    private const string CloseIcon = "<path fill=\"currentColor\" d=\"M.3 1.7A1 1 0 1 1 1.7.3L12 10.58 22.3.29a1 1 0 0 1 1.4 1.42L13.42 12l10.3 10.3a1 1 0 0 1-1.42 1.4L12 13.42 1.7 23.71a1 1 0 0 1-1.4-1.42L10.58 12 .29 1.7Z\"/>";

    /// <summary>
    /// Cascaded and nullable. The render guard and every handler check it for null before use.
    /// </summary>
    [CascadingParameter]
    public ProductSelectionContext? ProductSelectionContext { get; set; }

    /// <summary>
    /// EditorRequired only produces a design-time warning, and null! only silences the compiler, so
    /// Guest can still be null at runtime; BuildRenderTree checks for that.
    /// </summary>
    [Parameter, EditorRequired]
    public SimpleGuestProfile Guest { get; set; } = null!;

    /// <summary>
    /// Raised with the current Guest when the close button is clicked. The removal itself is left
    /// to the parent.
    /// </summary>
    [Parameter, EditorRequired]
    public EventCallback<SimpleGuestProfile> OnGuestRemoved { get; set; }

    [Inject] private ICultureProvider _cultureProvider { get; set; } = null!;

    [Inject] private IEvberelBannerService _evberelBannerService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<ProductSelector> _localizer { get; set; } = null!;

    /// <summary>
    /// Re-read from the context on every access, so it always reflects whatever selection the
    /// context holds at render time.
    /// </summary>
    private ProductSelectionState? _productSelection => ProductSelectionContext?.ProductSelection;

    /// <summary>
    /// UI-only flag for the add-on panel. It starts false, so add-ons first show as a summary. It
    /// is not kept in the selection state, so a re-created component starts collapsed again.
    /// </summary>
    private bool AddonSelectionExpanded { get; set; }

    /// <summary>
    /// Shared by the quantity, payment-plan and start-date handlers. The collapse, remove and
    /// rental-package handlers do not use it, so they never show a loading state.
    /// </summary>
    private ActivityMonitor _activityMonitor = new ActivityMonitor();

    /// <summary>
    /// True when the variant has at least one component product with AllowReservation false. For
    /// example, two components where one disallows reservation gives true. With no selection or no
    /// variant it is false.
    /// </summary>
    private bool _showIncludedWithProduct => _productSelection?.Variant?.ComponentProducts.Any(x => !x.AllowReservation) ?? false;

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor's diffing relies on. Each call site must
    /// keep its own number across renders, so new elements need fresh numbers and existing ones
    /// must not be renumbered or reused.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Renders nothing at all until the context, a selected variant and the guest are all
        // present. The code below therefore dereferences them without further checks.
        if (ProductSelectionContext is null || _productSelection?.Variant is null || Guest is null) return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "product-selector");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "product-selector-header");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "name");
        builder.OpenComponent<Text>(6);
        builder.AddAttribute(7, "DisableMargin", true);
        builder.AddAttribute(8, "Typography", Typography.H5);
        builder.AddAttribute(9, "Class", "guest-name");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, Guest.FullName)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "price");
        // While a monitored task runs, a fixed 100×24 px skeleton replaces the formatted total.
        if (_activityMonitor.IsLoading)
        {
            builder.OpenComponent<Skeleton>(14);
            builder.AddAttribute(15, "Height", "24px");
            builder.AddAttribute(16, "Width", "100px");
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(17, "div");
            builder.OpenComponent<Text>(18);
            builder.AddAttribute(19, "DisableMargin", true);
            builder.AddAttribute(20, "Typography", Typography.H5);
            // The header shows SelectionTotalPrice, while the product line below receives
            // TotalPrice. These are two distinct properties of the selection state.
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(22, _cultureProvider.FormatCurrency(_productSelection.SelectionTotalPrice))));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "control");
        builder.OpenComponent<IconButton>(25);
        // The down chevron is shown while collapsed and the up chevron while expanded.
        builder.AddAttribute(26, "Markup", _productSelection.IsCollapsed ? ChevronDownIcon : ChevronUpIcon);
        builder.AddAttribute(27, "Size", 10);
        // Collapsing goes through the context, so the collapsed flag lives in the selection state
        // rather than in this component.
        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleToggleCollapsed));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "control");
        builder.OpenComponent<IconButton>(31);
        builder.AddAttribute(32, "Markup", CloseIcon);
        builder.AddAttribute(33, "Size", 10);
        builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGuestRemoved));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        // Everything from here to the matching close is the card body, omitted while collapsed.
        if (!_productSelection.IsCollapsed)
        {
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "product-selector-body");
            builder.OpenComponent<Divider>(37);
            builder.AddAttribute(38, "Thin", true);
            builder.CloseComponent();

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "product-variant");
            builder.OpenComponent<ProductLine>(41);
            // The title combines product and variant names. For example, a product "Day Pass" with
            // variant "Adult" gives "Day Pass (Adult)".
            builder.AddAttribute(42, "Title", _productSelection.Product.Name + " (" + _productSelection.Variant.Name + ")");
            builder.AddAttribute(43, "SubTitleLabel", GetProductLineSubTitle(_productSelection));
            builder.AddAttribute(44, "TieredPriceDateLabel", GetReservationDateLabel(_productSelection));
            builder.AddAttribute(45, "Type", ProductLineType.Integer);
            builder.AddAttribute(46, "Quantity", _productSelection.Quantity);
            builder.AddAttribute(47, "TotalPrice", _productSelection.TotalPrice);
            builder.AddAttribute(48, "UnitPrice", _productSelection.GetUnitPrice());
            // Quantity selection is restricted when the variant requires a reservation.
            builder.AddAttribute(49, "RestrictQuantitySelection", _productSelection.Variant.RequiresReservation);
            // Min is never below 1. If GetMinPurchaseLimit(null) returns 0 or 1, Min is 1; if it
            // returns 3, Min is 3. Both limits are cast to decimal? for the ProductLine
            // parameters.
            builder.AddAttribute(50, "Min", (decimal?)(ProductSelectionContext.GetMinPurchaseLimit(null) > 1 ? ProductSelectionContext.GetMinPurchaseLimit(null) : 1));
            builder.AddAttribute(51, "Max", (decimal?)ProductSelectionContext.GetMaxPurchaseLimit(null));
            builder.AddAttribute(52, "QuantityChanged", EventCallback.Factory.Create<int>(this, HandleQuantityChanged));
            builder.AddAttribute(53, "TitleLabel", EProductVariantAgeGroupHelper.GetVariantAgeGroupRulesDescription(_productSelection.Variant, _localizer));
            builder.AddAttribute(54, "IsLoading", _activityMonitor.IsLoading);
            builder.AddAttribute(55, "Compact", true);
            builder.CloseComponent();
            builder.CloseElement();

            // Shown only for payment-plan variants, so the AvailableOnPaymentPlan value passed
            // below is always true here.
            if (_productSelection.Variant.AvailableOnPaymentPlan)
            {
                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "product-selector-body");
                builder.OpenComponent<PaymentPlanSelector>(58);
                builder.AddAttribute(59, "PaymentPlanSelection", _productSelection.PaymentPlanSelection);
                builder.AddAttribute(60, "AvailableOnPaymentPlan", _productSelection.Variant.AvailableOnPaymentPlan);
                builder.AddAttribute(61, "Quantity", _productSelection.Quantity);
                builder.AddAttribute(62, "OnPaymentPlanSelectionChange", EventCallback.Factory.Create<bool>(this, HandlePaymentPlanSelectionChange));
                builder.AddAttribute(63, "IsPaymentPlanLoading", _activityMonitor.IsLoading);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // RequireSelection is fixed to true, and a required-styled heading is rendered above
            // the package picker.
            if (_productSelection.Variant.RequiresRentalPackageSelection)
            {
                builder.OpenElement(64, "div");
                builder.AddAttribute(65, "class", "product-selector-body");
                builder.OpenComponent<Text>(66);
                builder.AddAttribute(67, "DisableMargin", true);
                builder.AddAttribute(68, "Class", "required");
                builder.AddAttribute(69, "ChildContent", (RenderFragment)(content => content.AddContent(70, _localizer["Select a Rental Package"].Value)));
                builder.CloseComponent();
                builder.OpenComponent<RentalPackageSelector>(71);
                builder.AddAttribute(72, "RentalPackageId", _productSelection.SelectedRentalPackageId);
                builder.AddAttribute(73, "RentalPackageIdChanged", EventCallback.Factory.Create<int?>(this, HandleRentalPackageSelected));
                builder.AddAttribute(74, "PackageOptions", _productSelection.Variant.RentalPackageOptions);
                builder.AddAttribute(75, "RequireSelection", true);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // ProductEventSelector receives only mode settings here. It starts in summary mode and
            // is allowed to switch modes.
            if (_productSelection.EventSelections.Any())
            {
                builder.OpenComponent<Divider>(76);
                builder.AddAttribute(77, "Thin", true);
                builder.CloseComponent();
                builder.OpenComponent<ProductEventSelector>(78);
                builder.AddAttribute(79, "DefaultEventEditMode", EventSelectorMode.Summary);
                builder.AddAttribute(80, "CanChangeMode", true);
                builder.CloseComponent();
            }

            // Uses the computed flag above. IncludedWithProduct is given no parameters here.
            if (_showIncludedWithProduct)
            {
                builder.OpenComponent<Divider>(81);
                builder.AddAttribute(82, "Thin", true);
                builder.AddAttribute(83, "Subtle", true);
                builder.CloseComponent();
                builder.OpenElement(84, "div");
                builder.AddAttribute(85, "class", "product-selector-body");
                builder.OpenComponent<IncludedWithProduct>(86);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The add-on block appears only when the selection has add-on entries, even if all
            // their quantities are zero.
            if (_productSelection.AddOnSelections.Any())
            {
                builder.OpenComponent<Divider>(87);
                builder.AddAttribute(88, "Thin", true);
                builder.CloseComponent();
                builder.OpenElement(89, "div");
                builder.AddAttribute(90, "class", "product-selector-body");

                builder.OpenElement(91, "div");
                builder.AddAttribute(92, "class", "product-selector-addon-expander");
                builder.OpenComponent<Text>(93);
                builder.AddAttribute(94, "DisableMargin", true);
                builder.AddAttribute(95, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(96, _localizer["Addons"].Value);
                    content.AddContent(97, ":");
                }));
                builder.CloseComponent();
                builder.OpenComponent<Button>(98);
                builder.AddAttribute(99, "Size", ButtonSize.Small);
                // Flips the local flag. Because the callback is created with this component as
                // receiver, Blazor re-renders the component after the click.
                builder.AddAttribute(100, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { AddonSelectionExpanded = !AddonSelectionExpanded; }));
                builder.AddAttribute(101, "ChildContent", (RenderFragment)(content => content.AddContent(102, _localizer["Change"].Value)));
                builder.AddAttribute(103, "Trailing", (RenderFragment)(content =>
                {
                    content.OpenComponent<IconButton>(104);
                    content.AddAttribute(105, "Size", 12);
                    // Inside the button, the down chevron means expanded and the up chevron means
                    // collapsed, the reverse of the header toggle's mapping.
                    content.AddAttribute(106, "Markup", AddonSelectionExpanded ? ChevronDownIcon : ChevronUpIcon);
                    content.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                if (AddonSelectionExpanded)
                {
                    // Add-ons are listed by DisplayOrder. SetKey ties each control to its
                    // selection object, so Blazor keeps control instances matched when the order
                    // or set changes.
                    foreach (var addOnSelection in _productSelection.AddOnSelections.OrderBy(x => x.AddOn.DisplayOrder))
                    {
                        builder.OpenComponent<ProductAddOnControl>(107);
                        builder.AddAttribute(108, "AddOnSelection", addOnSelection);
                        builder.SetKey(addOnSelection);
                        builder.CloseComponent();
                    }
                }
                else
                {
                    builder.OpenElement(109, "div");
                    builder.AddAttribute(110, "class", "product-selector-addon-summary");
                    // The summary counts only add-ons with a positive quantity. Entries with zero
                    // quantity fall through to the "No Addons selected" caption.
                    if (_hasSelectedAddons)
                    {
                        builder.OpenElement(111, "div");
                        builder.AddAttribute(112, "class", "summary-text");
                        builder.OpenComponent<Text>(113);
                        builder.AddAttribute(114, "DisableMargin", true);
                        builder.AddAttribute(115, "ChildContent", (RenderFragment)(content => content.AddContent(116, _addonSummaryText)));
                        builder.CloseComponent();
                        builder.CloseElement();

                        builder.OpenElement(117, "div");
                        builder.AddAttribute(118, "class", "summary-price");
                        builder.OpenComponent<Text>(119);
                        builder.AddAttribute(120, "DisableMargin", true);
                        builder.AddAttribute(121, "ChildContent", (RenderFragment)(content => content.AddContent(122, _cultureProvider.FormatCurrency(_addonSummaryPrice))));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(123, "div");
                        builder.AddAttribute(124, "class", "summary-text");
                        builder.OpenComponent<Text>(125);
                        builder.AddAttribute(126, "Typography", Typography.Caption);
                        builder.AddAttribute(127, "DisableMargin", true);
                        builder.AddAttribute(128, "ChildContent", (RenderFragment)(content => content.AddContent(129, _localizer["No Addons selected"].Value)));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            // The start-date picker is bounded by the context's default start and end dates and
            // reports changes through the monitored handler.
            if (ProductSelectionContext.ShowFixedStartDateInput)
            {
                builder.OpenComponent<FixedStartDateInput>(130);
                builder.AddAttribute(131, "ShowHelp", true);
                builder.AddAttribute(132, "IsProductCard", true);
                builder.AddAttribute(133, "StartDate", (DateTime?)_productSelection.FixedStartDate);
                builder.AddAttribute(134, "OnStartDateChanged", EventCallback.Factory.Create<DateTime?>(this, HandleFixedStartDateChanged));
                builder.AddAttribute(135, "MinDate", ProductSelectionContext.GetDefaultStartDate());
                builder.AddAttribute(136, "MaxDate", ProductSelectionContext.GetDefaultEndDate());
                builder.CloseComponent();
            }

            // GetValidationErrors is called twice, once to test and once to list. Each error
            // string is used as a localizer key, so a missing key shows the raw string.
            if (_productSelection.GetValidationErrors().Any())
            {
                builder.OpenElement(137, "div");
                builder.AddAttribute(138, "class", "product-selector-errors");
                foreach (var error in _productSelection.GetValidationErrors())
                {
                    builder.OpenElement(139, "div");
                    builder.OpenComponent<Text>(140);
                    builder.AddAttribute(141, "ChildContent", (RenderFragment)(content => content.AddContent(142, _localizer[error].Value)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Shows a banner with the variant's own limit for the exceeded bound. For example, ExceedMax
    /// with MaxPurchaseLimit 4 formats the localized "Only {0} allowed person" with 4. Other event
    /// values, or a missing variant, do nothing.
    /// </summary>
    private void OnQuantityExceeded(QuantityExceededEvent evt)
    {
        if (_productSelection?.Variant is null) return;

        if (evt == QuantityExceededEvent.ExceedMax)
        {
            _evberelBannerService.Open(string.Format(_localizer["Only {0} allowed person"], _productSelection.Variant.MaxPurchaseLimit));
            return;
        }

        if (evt == QuantityExceededEvent.LessThanMin)
        {
            _evberelBannerService.Open(string.Format(_localizer["Minimum quantity of {0}"], _productSelection.Variant.MinPurchaseLimit));
            return;
        }
    }

    /// <summary>
    /// The context update runs inside the activity monitor, so the price skeleton and ProductLine
    /// loading flag follow its IsLoading state.
    /// </summary>
    private async Task HandleQuantityChanged(int quantity)
    {
        if (ProductSelectionContext is not null)
        {
            await _activityMonitor.RunTask(ProductSelectionContext.HandleUpdateProductQuantity(quantity));
        }
    }

    /// <summary>
    /// Awaited directly, not through the monitor, so toggling never shows a loading state.
    /// </summary>
    private async Task HandleToggleCollapsed()
    {
        if (ProductSelectionContext is not null)
        {
            await ProductSelectionContext.ToggleCollapsed();
        }
    }

    /// <summary>
    /// Invokes the parent's callback with this card's guest. Nothing in the local state changes
    /// here.
    /// </summary>
    private async Task HandleGuestRemoved()
    {
        await OnGuestRemoved.InvokeAsync(Guest);
    }

    private async Task HandlePaymentPlanSelectionChange(bool selected)
    {
        if (ProductSelectionContext is not null)
        {
            await _activityMonitor.RunTask(ProductSelectionContext.HandleSelectPaymentPlan(selected));
        }
    }

    private async Task HandleFixedStartDateChanged(DateTime? fixedStartDate)
    {
        if (ProductSelectionContext is not null)
        {
            await _activityMonitor.RunTask(ProductSelectionContext.HandleFixedStartDateChanged(fixedStartDate));
        }
    }

    /// <summary>
    /// Awaited directly, without the activity monitor, unlike the other selection-changing
    /// handlers.
    /// </summary>
    private async Task HandleRentalPackageSelected(int? rentalPackageId)
    {
        if (ProductSelectionContext is not null)
        {
            await ProductSelectionContext.HandleRentalPackageChanged(rentalPackageId);
        }
    }

    /// <summary>
    /// True only when at least one add-on has a positive quantity. It is false with no selection.
    /// </summary>
    private bool _hasSelectedAddons => _productSelection?.AddOnSelections.Any(x => x.Quantity > 0) ?? false;

    /// <summary>
    /// Lists positive-quantity add-ons in their stored order and appends a count only above one.
    /// For example, Helmet×1, Locker×2 and Boots×0 give "Helmet, Locker (2)". It returns an empty
    /// string with no selection.
    /// </summary>
    private string _addonSummaryText => _productSelection is null
        ? ""
        : string.Join(", ", _productSelection.AddOnSelections
            .Where(x => x.Quantity > 0)
            .Select(x => x.Quantity > 1 ? $"{x.AddOn.Name} ({x.Quantity})" : x.AddOn.Name));

    /// <summary>
    /// Sums SelectionTotalPrice over positive-quantity add-ons only. It returns 0 with no selection
    /// or none chosen.
    /// </summary>
    private decimal _addonSummaryPrice => _productSelection is null
        ? 0m
        : _productSelection.AddOnSelections
            .Where(x => x.Quantity > 0)
            .Sum(x => x.SelectionTotalPrice);

    /// <summary>
    /// Takes the price date of the first entry in TieredPriceSelections and formats it with
    /// ToShortDateString, so the current culture decides the format. It returns null when there are
    /// no tiered selections, which leaves ProductLine without a date label.
    /// </summary>
    private string? GetReservationDateLabel(ProductSelectionState productSelection)
    {
        if (!productSelection.TieredPriceSelections.Any()) return null;
        return productSelection.TieredPriceSelections.First().Value.Price.PriceDate.ToShortDateString();
    }

    /// <summary>
    /// Applies only to tiered sub-variants. It looks up the tiered selection keyed by the variant's
    /// Id, then returns the name of the sub-variant whose CoreProductId matches that selection. It
    /// returns null when the flag is off, the key is absent or no sub-variant matches.
    /// </summary>
    private string? GetProductLineSubTitle(ProductSelectionState productSelection)
    {
        if (!productSelection.IsTieredSubVariant || productSelection.Variant is null) return null;
        if (productSelection.TieredPriceSelections.TryGetValue(productSelection.Variant.Id, out var selection))
            return productSelection.Variant.EProductSubVariantInfos
                .FirstOrDefault(sv => sv.CoreProductId == selection.CoreProductId)?.Name;
        return null;
    }
}
