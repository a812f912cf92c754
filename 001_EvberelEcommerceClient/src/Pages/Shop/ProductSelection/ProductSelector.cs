/*
 * Renders the purchase panel for one product variant taken from the cascaded selection context. It
 * shows an optional per-person price header and a quantity line. After those come payment plan,
 * rental package, event, event series, included-items, add-on, fixed start date and subtotal
 * sections, each drawn only when the variant or the parameters call for it. Nothing renders until
 * the context and its selected variant exist. Input from child components flows back through
 * handlers that forward to the context, which owns the selection state; this component keeps only
 * a loading monitor and a first-change flag.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.Helpers;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.ViewModel.Shared.Helpers;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection.Components;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

/// <summary>
/// Builds its markup by hand in BuildRenderTree, so every element and attribute carries an explicit
/// sequence number, and repeated fragments go through small region-based helpers.
/// </summary>
public class ProductSelector : ComponentBase
{
    #region Public Properties

    /// <summary>
    /// Supplied by an ancestor and possibly null; every reader below either uses null-conditional
    /// access or checks for null explicitly first.
    /// </summary>
    [CascadingParameter]
    public ProductSelectionContext ProductSelectionContext { get; set; }

    #endregion

    #region Parameters

    /// <summary>
    /// When true, the first quantity change that reaches the context also opens the variant HUD
    /// through the context; later changes never do.
    /// </summary>
    [Parameter]
    public bool ShowHudOnFirstQuantityChange { get; set; }

    /// <summary>
    ///     Set to true to show min/max under quantity in product
    ///     line
    /// </summary>
    [Parameter]
    public bool ShowMinMaxInProductLine { get; set; }

    [Parameter]
    public bool ShowVariantNameInProductLine { get; set; }

    /// <summary>
    ///     Set to true to show subtotal in footer
    /// </summary>
    [Parameter]
    public bool ShowSubtotal { get; set; }

    /// <summary>
    ///     If ShowPerPerson is true, it shows the title of the header.
    /// </summary>
    [Parameter]
    public bool ShowPerPerson { get; set; }

    #endregion

    #region Injected Properties

    /// <summary>
    /// Formats SelectionTotalPrice for both the per-person header and the subtotal footer.
    /// </summary>
    [Inject] private ICultureProvider _cultureProvider { get; set; }

    /// <summary>
    /// Supplies the fixed labels and is also passed to the age-group helper that builds
    /// AgeRangeDescription.
    /// </summary>
    [Inject] private IStringLocalizer<ProductSelector> _localizer { get; set; }

    #endregion

    #region Internal Properties

    /// <summary>
    /// Typography value cast from an integer, shared by the per-person label and both price blocks
    /// so they render alike.
    /// </summary>
    private const Typography EmphasisTypography = (Typography)4;

    /// <summary>
    /// Null whenever the context is null; every derived property below starts from this shortcut.
    /// </summary>
    private ProductSelectionState _productSelection => ProductSelectionContext?.ProductSelection;

    /// <summary>
    /// Null without a variant; otherwise built by the age-group helper and passed to the product
    /// line as its TitleLabel.
    /// </summary>
    private string AgeRangeDescription =>
        _productSelection?.Variant == null
            ? null
            : EProductVariantAgeGroupHelper.GetVariantAgeGroupRulesDescription(_productSelection.Variant,
                _localizer);

    /// <summary>
    /// Product name followed by the variant name in brackets, e.g. product "Day Pass" with variant
    /// "Adult" gives "Day Pass (Adult)"; a null name adds nothing, because string concatenation
    /// treats null as empty.
    /// </summary>
    private string _productLineTitle => _productSelection?.Product.Name + " (" + _productSelection?.Variant?.Name + ")";

    /// <summary>
    /// True when at least one component product cannot be reserved, e.g. a bundle of one bookable
    /// session and one non-bookable item shows the included section; a null selection or variant
    /// falls back to false.
    /// </summary>
    private bool _showIncludedWithProduct =>
        _productSelection?.Variant?.ComponentProducts.Any(x => !x.AllowReservation) ?? false;

    /// <summary>
    /// Tiered subvariants qualify outright; otherwise the product must be a ticket pass, service or
    /// transport whose variant itself requires reservation. Rendering calls ShowEventSelector,
    /// which also accepts reservable component products.
    /// </summary>
    private bool _showEventSelector
    {
        get
        {
            if (_productSelection?.Variant == null)
            {
                return false;
            }

            if (_isTieredSubvariant)
            {
                return true;
            }

            return (_productSelection.Product.Type == Core.Constants.EProductType.TicketPass ||
                    _productSelection.Product.Type == Core.Constants.EProductType.Service ||
                    _productSelection.Product.Type == Core.Constants.EProductType.Transport) &&
                   _productSelection.Variant.RequiresReservation;
        }
    }

    /// <summary>
    /// A variant counts as tiered when it carries any subvariant info; this check wins over product
    /// type in both event selector rules and suppresses the event series selector.
    /// </summary>
    private bool _isTieredSubvariant => _productSelection?.Variant != null &&
                                        _productSelection.Variant.EProductSubVariantInfos.Any();

    /// <summary>
    /// Only non-tiered event series products get the series selector, so a tiered event series
    /// shows the event selector instead and the two selectors never appear together.
    /// </summary>
    private bool _showEventSeriesSelector =>
        _productSelection?.Variant != null && _productSelection.Product.Type ==
        Core.Constants.EProductType.EventSeries && !_isTieredSubvariant;

    /// <summary>
    /// Checks if this is a ticket pass, transport or service product.
    /// </summary>
    private bool IsTicketPassOrTransport()
    {
        // Each comparison uses null-conditional access, so a null selection compares null with
        // every type and yields false.
        return _productSelection?.Product.Type == Core.Constants.EProductType.TicketPass ||
               _productSelection?.Product.Type == Core.Constants.EProductType.Transport ||
               _productSelection?.Product.Type == Core.Constants.EProductType.Service;
    }

    /// <summary>
    /// True when the variant demands a reservation itself or when any of its component products
    /// allows one; false with no variant.
    /// </summary>
    private bool RequiresReservation()
    {
        if (_productSelection?.Variant == null)
        {
            return false;
        }

        // The variant itself requires reservation
        if (_productSelection.Variant.RequiresReservation)
        {
            return true;
        }

        // This product contains components which supports reservation
        return _productSelection.Variant.ComponentProducts.Any(x => x.AllowReservation);
    }

    /// <summary>
    /// To show the event selector, it needs to satisfy the requirements:
    /// it can be tiered (where start/end dates are NOT picked) or the variant just requires reservation of specific date/time periods (specific data picked).
    /// </summary>
    private bool ShowEventSelector()
    {
        if (_productSelection?.Variant == null)
        {
            return false;
        }

        if (_isTieredSubvariant)
        {
            return true;
        }

        // For example, a service variant that needs no reservation but bundles one reservable
        // component returns true here, while a transport variant with neither returns false.
        if (IsTicketPassOrTransport() && RequiresReservation())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Set after every quantity change that reaches the context, whether or not the HUD was shown;
    /// once set, the HUD is not shown again even if ShowHudOnFirstQuantityChange later turns true.
    /// </summary>
    private bool _hasQuantityChanged = false;

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning here means the code below can dereference _productSelection.Variant without
        // further checks.
        if (ProductSelectionContext is null || _productSelection?.Variant is null)
        {
            return;
        }

        // Sequence numbers are fixed per source position, so Blazor's diff can match frames
        // between renders; conditional blocks keep their numbers even when skipped.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "product-selector");

        if (ShowPerPerson)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "product-selector-header");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "name");
            builder.OpenComponent<Text>(6);
            builder.AddAttribute(7, "DisableMargin", true);
            builder.AddAttribute(8, "Typography", EmphasisTypography);
            builder.AddAttribute(9, "Class", "guest-name");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, _localizer["Per Person"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            // The helper opens its own region at 11, so its inner numbers restart at 0 without
            // clashing with this method's numbering.
            AddPriceBlock(builder, 11, content =>
                content.AddContent(0, _cultureProvider.FormatCurrency(_productSelection.SelectionTotalPrice)));

            builder.CloseElement();

            AddDivider(builder, 12);
        }

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "product-selector-body");
        builder.OpenComponent<ProductLine>(15);
        builder.AddAttribute(16, "Title", _productLineTitle);
        builder.AddAttribute(17, "ShowMinMax", ShowMinMaxInProductLine);
        builder.AddAttribute(18, "Type", ProductLineType.Integer);
        builder.AddAttribute(19, "Quantity", _productSelection.Quantity);
        builder.AddAttribute(20, "TotalPrice", _productSelection.TotalPrice);
        builder.AddAttribute(21, "UnitPrice", _productSelection.GetUnitPrice());
        // Both limits come from the context, which is called with a null argument, and are cast to
        // nullable decimal before being passed.
        builder.AddAttribute(22, "Min", (decimal?)ProductSelectionContext.GetMinPurchaseLimit(null));
        builder.AddAttribute(23, "Max", (decimal?)ProductSelectionContext.GetMaxPurchaseLimit(null));
        // Quantity is restricted for any product other than a ticket pass whose variant requires
        // reservation; e.g. a reservable transport variant gives true, a reservable ticket pass
        // gives false.
        builder.AddAttribute(24, "RestrictQuantitySelection",
            _productSelection.Product.Type != Core.Constants.EProductType.TicketPass &&
            _productSelection.Variant.RequiresReservation);
        // Created with this component as receiver, so Blazor re-renders it after the handler's
        // task completes.
        builder.AddAttribute(25, "QuantityChanged", EventCallback.Factory.Create<int>(this, HandleQuantityChanged));
        builder.AddAttribute(26, "TitleLabel", AgeRangeDescription);
        builder.AddAttribute(27, "CanDecrementBelowMinPurchaseLimit",
            ProductSelectionContext.CanDecrementBelowMinPurchaseLimit);
        // Reads the same monitor that HandleQuantityChanged runs the context's quantity update
        // through.
        builder.AddAttribute(28, "IsLoading", _activityMonitor.IsLoading);
        builder.AddAttribute(29, "Compact", true);
        builder.CloseComponent();
        builder.CloseElement();

        if (_productSelection.Variant.AvailableOnPaymentPlan)
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "product-selector-body");
            builder.OpenComponent<PaymentPlanSelector>(32);
            builder.AddAttribute(33, "PaymentPlanSelection", _productSelection.PaymentPlanSelection);
            builder.AddAttribute(34, "AvailableOnPaymentPlan", true);
            builder.AddAttribute(35, "Quantity", _productSelection.Quantity);
            builder.AddAttribute(36, "OnPaymentPlanSelectionChange",
                EventCallback.Factory.Create<bool>(this, HandlePaymentPlanSelectionChange));
            // Payment plan loading comes from the context's own monitor, separate from this
            // component's quantity monitor.
            builder.AddAttribute(37, "IsPaymentPlanLoading", ProductSelectionContext.PaymentPlanActivityMonitor.IsLoading);
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (_productSelection.Variant.RequiresRentalPackageSelection)
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "product-selector-body");
            builder.OpenComponent<Text>(40);
            builder.AddAttribute(41, "DisableMargin", true);
            builder.AddAttribute(42, "Class", "required");
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, _localizer["Select a Rental Package"].Value)));
            builder.CloseComponent();
            builder.OpenComponent<RentalPackageSelector>(44);
            builder.AddAttribute(45, "RentalPackageId", _productSelection.SelectedRentalPackageId);
            builder.AddAttribute(46, "RentalPackageIdChanged",
                EventCallback.Factory.Create<int?>(this, HandleRentalPackageSelected));
            builder.AddAttribute(47, "PackageOptions", _productSelection.Variant.RentalPackageOptions);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Uses the method rule, which also counts reservable component products, rather than the
        // _showEventSelector property.
        if (ShowEventSelector())
        {
            AddSelectorSection<ProductEventSelector>(builder, 48);
        }

        if (_showEventSeriesSelector)
        {
            AddSelectorSection<ProductEventSeriesSelector>(builder, 49);
        }

        if (_showIncludedWithProduct)
        {
            AddSelectorSection<IncludedWithProduct>(builder, 50);
        }

        if (_productSelection.AddOnSelections.Any())
        {
            AddDivider(builder, 51);
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "product-selector-body");
            builder.OpenComponent<Text>(54);
            builder.AddAttribute(55, "DisableMargin", true);
            builder.AddAttribute(56, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, _localizer["Optional addons per person"].Value)));
            builder.CloseComponent();

            // Add-ons are drawn in DisplayOrder and keyed by AddOn.Id, so Blazor keeps each
            // control instance tied to its add-on when the order or the set changes.
            foreach (var addOnSelection in _productSelection.AddOnSelections.OrderBy(x => x.AddOn.DisplayOrder))
            {
                builder.OpenComponent<ProductAddOnControl>(57);
                builder.AddAttribute(58, "AddOnSelection", addOnSelection);
                builder.SetKey(addOnSelection.AddOn.Id);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        if (ProductSelectionContext.ShowFixedStartDateInput)
        {
            AddDivider(builder, 59);
            builder.OpenComponent<FixedStartDateInput>(60);
            builder.AddAttribute(61, "ShowHelp", true);
            builder.AddAttribute(62, "IsProductCard", true);
            builder.AddAttribute(63, "StartDate", _productSelection.FixedStartDate);
            builder.AddAttribute(64, "OnStartDateChanged",
                EventCallback.Factory.Create<DateTime?>(this, HandleFixedStartDateChanged));
            // The date picker is bounded by the context's default start and end dates.
            builder.AddAttribute(65, "MinDate", ProductSelectionContext.GetDefaultStartDate());
            builder.AddAttribute(66, "MaxDate", ProductSelectionContext.GetDefaultEndDate());
            builder.CloseComponent();
        }

        if (ShowSubtotal)
        {
            AddDivider(builder, 67);
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "product-selector-footer");
            // Same price block as the header, prefixed with the localized subtotal label; both
            // show SelectionTotalPrice, not the product line's TotalPrice.
            AddPriceBlock(builder, 70, content =>
            {
                content.AddContent(0, _localizer["Subtotal"].Value);
                content.AddContent(1, " ");
                content.AddContent(2, _cultureProvider.FormatCurrency(_productSelection.SelectionTotalPrice));
            });
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps a price in a region at the given sequence. While the quantity monitor reports loading,
    /// it draws a 24px by 100px skeleton and never renders priceContent, so the formatted price
    /// appears only once the update has finished.
    /// </summary>
    private void AddPriceBlock(RenderTreeBuilder builder, int sequence, RenderFragment priceContent)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "price");

        if (_activityMonitor.IsLoading)
        {
            builder.OpenComponent<Skeleton>(2);
            builder.AddAttribute(3, "Height", "24px");
            builder.AddAttribute(4, "Width", "100px");
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(5, "div");
            builder.OpenComponent<Text>(6);
            builder.AddAttribute(7, "DisableMargin", true);
            builder.AddAttribute(8, "Typography", EmphasisTypography);
            builder.AddAttribute(9, "ChildContent", priceContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds a divider and a body div holding one instance of TComponent, all inside a single
    /// region; the component receives no attributes from here.
    /// </summary>
    private static void AddSelectorSection<TComponent>(RenderTreeBuilder builder, int sequence)
        where TComponent : IComponent
    {
        builder.OpenRegion(sequence);
        AddDivider(builder, 0);
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "product-selector-body");
        builder.OpenComponent<TComponent>(3);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A thin, subtle divider in its own region, so callers spend a single outer sequence each: 12,
    /// 51, 59 and 67 in the main render, and 0 inside a selector section.
    /// </summary>
    private static void AddDivider(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Divider>(0);
        builder.AddAttribute(1, "Thin", true);
        builder.AddAttribute(2, "Subtle", true);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Like the other handlers, this ignores the event when the context is gone and otherwise
    /// awaits the matching context method, which owns the state change.
    /// </summary>
    private async Task HandlePaymentPlanSelectionChange(bool selected)
    {
        if (ProductSelectionContext is not null)
        {
            await ProductSelectionContext.HandleSelectPaymentPlan(selected);
        }
    }

    private async Task HandleFixedStartDateChanged(DateTime? fixedStartDate)
    {
        if (ProductSelectionContext is not null)
        {
            await ProductSelectionContext.HandleFixedStartDateChanged(fixedStartDate);
        }
    }

    private async Task HandleQuantityChanged(int quantity)
    {
        if (ProductSelectionContext is not null)
        {
            // The context update is awaited through the monitor whose IsLoading feeds the product
            // line and price blocks; the HUD check runs only after the update completes.
            await _activityMonitor.RunTask(ProductSelectionContext.HandleUpdateProductQuantity(quantity));

            if (ShowHudOnFirstQuantityChange && !_hasQuantityChanged)
            {
                ProductSelectionContext.ShowVariantHud();
            }

            _hasQuantityChanged = true;
        }
    }

    private async Task HandleRentalPackageSelected(int? rentalPackageId)
    {
        if (ProductSelectionContext is not null)
        {
            await ProductSelectionContext.HandleRentalPackageChanged(rentalPackageId);
        }
    }

    #endregion

    #region Activity Monitor

    /// <summary>
    /// Created once per component instance and read during rendering; only quantity changes run
    /// through it.
    /// </summary>
    private ActivityMonitor _activityMonitor = new();

    #endregion
}
