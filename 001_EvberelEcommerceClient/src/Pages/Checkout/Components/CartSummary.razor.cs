/*
 * Renders the checkout cart slideout and runs its basket edits. The panel shows a header with the
 * item count, order reference, lead guest, per-guest cards, ticket and extras lines, totals and
 * the checkout buttons. It is built from a snapshot of the shared basket state taken in
 * OnInitializedAsync and replaced whenever that state raises Changed; Dispose detaches those
 * handlers. Each removal or clear first asks for confirmation in a modal (ShouldDelete), then runs
 * the basket call through _activityMonitor so buttons disable and a loading bar shows, and reports
 * failures in a banner. Checkout checks permission, fetches the cart, may offer extras once, then
 * routes to sign-in or the first checkout step.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Pages.GuestServices.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

/// <summary>
/// Implements IDisposable so Dispose can detach the three event handlers that OnInitializedAsync
/// attaches to shared state and to the activity monitor.
/// </summary>
public class CartSummary : ComponentBase, IDisposable
{
    /// <summary>
    /// Added as a valueless attribute to every element this component builds. The same name also
    /// appears inside SpinnerMarkup and DividerMarkup, so raw markup carries it too; changing it
    /// means changing those strings as well.
    /// </summary>
    private const string CssScope = "b-hs699jrkuh";

    /// <summary>
    /// SVG path passed to Icon through its Markup parameter; stroke uses currentColor, so the icon
    /// takes the text colour of its container.
    /// </summary>
    private const string CartIconMarkup =
        "<path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.3\" d=\"M4.143 4.193H23l-2.357 10.376H6.5m14.143 3.193H7.286L3.357 1H1m18.5 22c.828 0 1.5-.703 1.5-1.571s-.672-1.572-1.5-1.572-1.5.704-1.5 1.572c0 .868.672 1.571 1.5 1.571Zm-11 0c.828 0 1.5-.703 1.5-1.571s-.672-1.572-1.5-1.572S7 20.561 7 21.43c0 .867.672 1.57 1.5 1.57Z\"/>";

    private const string CloseIconMarkup =
        "<path fill=\"currentColor\" d=\"M24 12a12 12 0 1 1-24 0 12 12 0 0 1 24 0ZM8.031 6.969a.751.751 0 1 0-1.062 1.062L10.939 12l-3.97 3.969a.75.75 0 1 0 1.062 1.062L12 13.061l3.969 3.97a.752.752 0 0 0 1.062-1.062L13.061 12l3.97-3.969a.753.753 0 0 0-.244-1.225.751.751 0 0 0-.818.163L12 10.939 8.031 6.97Z\"/>";

    /// <summary>
    /// Raw markup added inside the Clear button, and only while _clearingBasket is true.
    /// </summary>
    private const string SpinnerMarkup =
        "<div class=\"spinner-border spinner-border-sm\" role=\"status\" b-hs699jrkuh><span class=\"visually-hidden\" b-hs699jrkuh>Loading...</span></div>";

    private const string DividerMarkup = "<hr class=\"my-2\" b-hs699jrkuh>";

    /// <summary>
    /// Local snapshot of the shared basket. It is null until a basket is loaded or after the state
    /// is emptied, and each Basket.Changed replaces it wholesale.
    /// </summary>
    private BasketInfo? _basketInfo;
    /// <summary>
    /// Read once in OnInitializedAsync and never refreshed by BasketOnChanged, so EmptyCart's
    /// FailedToLoad reflects the value seen at start-up.
    /// </summary>
    private bool _failedToLoadBasket = false;
    /// <summary>
    /// True only between confirming Clear and the end of the clear call; it switches the spinner on
    /// in the Clear button and hides the general loading bar.
    /// </summary>
    private bool _clearingBasket = false;
    /// <summary>
    /// Holds the GetCart result from NavigateToCheckout, replaced by the AddExtrasToBasket result
    /// when the upsell adds extras.
    /// </summary>
    private CheckoutInfo? _checkoutInfo;
    /// <summary>
    /// Set by ViewedCart and checked in BasketOnChanged, so the view-cart analytics event is sent
    /// at most once per component instance.
    /// </summary>
    private bool _viewCartEvent = false;
    /// <summary>
    /// Appended to the root element's class; it becomes "pt-4" while a guest services mode item
    /// exists. It only changes on GuestServicesMode.Changed, so it starts empty even if a mode is
    /// already set.
    /// </summary>
    private string _additionalPadding = "";
    /// <summary>
    /// Defaults to a fresh instance until OnInitializedAsync copies it from bootstrap; only
    /// AddonProductRequiresSameFixedStartDateAsParentProduct is read, and it is forwarded to the
    /// line components.
    /// </summary>
    private ProductSettings _productSettings = new();
    /// <summary>
    /// Cached by CanCheckout each time checkout is attempted.
    /// </summary>
    private GuestServicesMode? _guestServicesMode;

    /// <summary>
    /// The slideout hosting this panel; its Cancel closes the panel from the close icon, both
    /// Continue Shopping buttons and after navigating away.
    /// </summary>
    [CascadingParameter] public SlideoutInstance Instance { get; set; } = null!;

    [Inject] private CheckoutStepService _checkoutStepService { get; set; } = null!;
    [Inject] private GuestServicesService _gsService { get; set; } = null!;
    [Inject] private IBootstrapState _bootstrapState { get; set; } = null!;
    [Inject] private IGoogleAnalyticService _googleAnalyticService { get; set; } = null!;
    [Inject] private WarningMessageService _warningMessageService { get; set; } = null!;
    [Inject] private CartService _cartService { get; set; } = null!;
    [Inject] private CookieStorageService _cookieStorageService { get; set; } = null!;
    [Inject] private IEvberelBannerService _bannerService { get; set; } = null!;
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private IAuthState _authState { get; set; } = null!;
    [Inject] private IEvberelModalService _evberelModalService { get; set; } = null!;
    [Inject] private BasketService _basketService { get; set; } = null!;
    [Inject] private IEvberelState _evberelState { get; set; } = null!;
    [Inject] private ICultureProvider _cultureProvider { get; set; } = null!;
    [Inject] private IStringLocalizer<CartSummary> _localizer { get; set; } = null!;

    /// <summary>
    /// True for a missing basket as well as an empty one, so a basket that failed to load also
    /// takes the empty branch of the render tree.
    /// </summary>
    private bool _basketEmpty => _basketInfo is null || _basketInfo.IsEmpty;

    /// <summary>
    /// Wraps basket service calls in RunTask; IsLoading disables buttons and drives the loading
    /// bar, and its Changed event is wired to StateHasChanged so loading start and end re-render.
    /// </summary>
    ActivityMonitor _activityMonitor = new ActivityMonitor();

    /// <summary>
    /// Builds the markup by hand. The diff matches nodes by sequence number, so each number must
    /// stay fixed to its source position; inside loops the same number repeats on every iteration
    /// (for example 92 for every guest card).
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // With a guest services mode set, the class string ends in "cart-summary d-flex
        // flex-column flex-grow-1 pt-4".
        builder.AddAttribute(1, "class", "cart-summary d-flex flex-column flex-grow-1 " + _additionalPadding);
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex align-items-center justify-content-between cart-summary__heading mt-1");
        builder.AddAttribute(5, CssScope);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex align-items-center gap-2");
        builder.AddAttribute(8, CssScope);

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "justify-content-center align-items-center position-relative me-3");
        builder.AddAttribute(11, CssScope);
        builder.OpenComponent<Icon>(12);
        builder.AddAttribute(13, "Markup", CartIconMarkup);
        builder.CloseComponent();
        // With no basket, TotalItems is null and the lifted comparison with 0 is false, so the
        // badge is skipped; with 3 items the badge shows 3.
        if (_basketInfo?.TotalItems > 0)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "badge start-75 top-0 position-absolute cart-total-background");
            builder.AddAttribute(16, CssScope);
            builder.AddContent(17, _basketInfo?.TotalItems);
            builder.CloseElement();
        }
        builder.CloseElement();

        // The full "Shopping Cart" label shows from the md breakpoint up, and the short "Cart"
        // label below it, via the d-none/d-md-block and d-md-none classes.
        builder.OpenComponent<Text>(19);
        builder.AddAttribute(20, "Class", "d-none d-md-block");
        builder.AddAttribute(21, "Typography", Typography.H6);
        builder.AddAttribute(22, "DisableMargin", true);
        builder.AddAttribute(23, "ChildContent",
            (RenderFragment)(content => content.AddContent(24, _localizer["Shopping Cart"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<Text>(26);
        builder.AddAttribute(27, "class", "d-md-none");
        builder.AddAttribute(28, "Typography", Typography.H6);
        builder.AddAttribute(29, "DisableMargin", true);
        builder.AddAttribute(30, "ChildContent",
            (RenderFragment)(content => content.AddContent(31, _localizer["Cart"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "d-flex align-items-center gap-3");
        builder.AddAttribute(35, CssScope);
        // The Clear button exists only when the basket has content.
        if (!_basketEmpty)
        {
            builder.OpenComponent<Button>(36);
            builder.AddAttribute(37, "Variant", Variant.Secondary);
            builder.AddAttribute(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearBasket));
            builder.AddAttribute(39, "CssClass", "px-2 py-1");
            // Disabled while clearing or while any monitored call runs, which blocks a second
            // clear or an overlapping edit.
            builder.AddAttribute(40, "Disabled", _clearingBasket || _activityMonitor.IsLoading);
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(42, "div");
                content.AddAttribute(43, "class", "d-flex align-items-center gap-2");
                content.AddAttribute(44, CssScope);
                if (_clearingBasket)
                {
                    content.AddMarkupContent(45, SpinnerMarkup);
                }
                content.OpenComponent<Text>(46);
                content.AddAttribute(47, "Typography", Typography.Caption);
                content.AddAttribute(48, "ChildContent",
                    (RenderFragment)(inner => inner.AddContent(49, _localizer["Clear"].Value)));
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
        builder.OpenComponent<IconButton>(50);
        // Closes the slideout without touching the basket.
        builder.AddAttribute(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
        builder.AddAttribute(52, "IconClass", "evberel-text--primary");
        builder.AddAttribute(53, "Markup", CloseIconMarkup);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // The order reference row needs both a loaded basket and a non-empty reference.
        if (_basketInfo is not null && !string.IsNullOrEmpty(_basketInfo.OrderReference))
        {
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "py-1 cart-summary__order-ref");
            builder.AddAttribute(56, CssScope);
            builder.OpenComponent<Text>(57);
            builder.AddAttribute(58, "DisableMargin", true);
            builder.AddAttribute(59, "ChildContent", (RenderFragment)(content =>
                content.AddContent(60, _localizer["Order Reference: {0}", _basketInfo?.OrderReference!].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "cart-summary__lead-guest");
        builder.AddAttribute(63, CssScope);
        // The lead guest block renders in both the empty and the filled branch.
        builder.OpenComponent<LeadGuest>(64);
        builder.AddAttribute(65, "Class", "py-2");
        builder.AddAttribute(66, "JustifyContentBetween", true);
        builder.CloseComponent();
        builder.CloseElement();

        if (_basketEmpty)
        {
            builder.OpenComponent<EmptyCart>(67);
            // FailedToLoad is true only when there is no basket and loading failed; a loaded but
            // empty basket shows EmptyCart without the failure state.
            builder.AddAttribute(68, "FailedToLoad", _basketInfo is null && _failedToLoadBasket);
            builder.CloseComponent();

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "cart-summary__order-summary");
            builder.AddAttribute(72, CssScope);
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "d-flex flex-column gap-2");
            builder.AddAttribute(75, CssScope);
            builder.OpenComponent<Button>(76);
            builder.AddAttribute(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
            builder.AddAttribute(78, "Variant", Variant.Tertiary);
            builder.AddAttribute(79, "ChildContent",
                (RenderFragment)(content => content.AddContent(80, _localizer["Continue Shopping"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "cart-summary__cart w-100");
            builder.AddAttribute(83, CssScope);
            builder.OpenComponent<LoadingBar>(84);
            // The clear flow shows its own spinner in the Clear button, so the bar is suppressed
            // while _clearingBasket is true.
            builder.AddAttribute(85, "Loading", _activityMonitor.IsLoading && !_clearingBasket);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "cart-summary__cart my-2 flex-grow-1");
            builder.AddAttribute(88, CssScope);
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "d-flex flex-column gap-2 pb-2");
            builder.AddAttribute(91, CssScope);

            // The null-forgiving operator rests on this branch running only when _basketEmpty is
            // false, which means _basketInfo is not null.
            foreach (var guest in _basketInfo!.GuestInfos)
            {
                builder.OpenComponent<CartSummaryCard>(92);
                builder.AddAttribute(93, "IsLoading", _clearingBasket || _activityMonitor.IsLoading);
                // The reservation warning flag is looked up in this guest's own lines by LineId.
                // It is true only if the line is found, is not tiered-priced and has at least one
                // reservation; for example, a non-tiered line with two reservations gives true and
                // a tiered one gives false.
                builder.AddAttribute(94, "RemoveLineCallback", EventCallback.Factory.Create<BasketLineInfo>(this, l =>
                {
                    var guestLine = guest.Lines.FirstOrDefault(g => g.LineId == l.LineId);
                    return OnRemoveLine(l,
                        guestLine is not null && !guestLine.IsTieredPriceProduct && guestLine.Reservations.Any());
                }));
                // Bound directly, so the line id comes from the card.
                builder.AddAttribute(95, "OnRemovePaymentPlanCallback",
                    EventCallback.Factory.Create<string>(this, OnPaymentPlanLineRemove));
                builder.AddAttribute(96, "RemoveGuestCallback",
                    EventCallback.Factory.Create<Guid>(this, OnRemoveGuest));
                builder.AddAttribute(97, "GuestInfo", guest);
                builder.AddAttribute(98, "OnEditFixedStartDate",
                    EventCallback.Factory.Create<BasketLineInfo>(this, OnEditFixedStartDate));
                builder.AddAttribute(99, "OnEditRentalPackage",
                    EventCallback.Factory.Create<(UpdateRentalPackageRequest, Dictionary<int, string>)>(this,
                        v => OnEditRentalPackage(v.Item1, v.Item2)));
                builder.AddAttribute(100, "AddonProductRequiresSameFixedStartDateAsParentProduct",
                    _productSettings.AddonProductRequiresSameFixedStartDateAsParentProduct);
                builder.CloseComponent();
            }

            // Ticket lines are ordered by BasketExtensions.OrderByEarliestDate, and each is
            // wrapped in a Card with no title or padding.
            foreach (var ticket in BasketExtensions.OrderByEarliestDate(_basketInfo.TicketInfo.Lines))
            {
                builder.OpenComponent<Card>(101);
                builder.AddAttribute(102, "ShowTitle", false);
                builder.AddAttribute(103, "PaddingDisabled", true);
                builder.AddAttribute(104, "CardContent", (RenderFragment)(content =>
                {
                    content.OpenElement(105, "div");
                    content.AddAttribute(106, "class", "p-3");
                    content.AddAttribute(107, CssScope);
                    content.OpenComponent<CartSummaryLine>(108);
                    content.AddAttribute(109, "IsLoading", _clearingBasket || _activityMonitor.IsLoading);
                    // The ticket is passed to CartSummaryLine as a BasketLineInfo.
                    content.AddAttribute(110, "Line", (BasketLineInfo)ticket);
                    content.AddAttribute(111, "IsCompact", true);
                    content.AddAttribute(112, "RemoveLineCallback", EventCallback.Factory.Create<BasketLineInfo>(this,
                        l => OnRemoveLine(l, !ticket.IsTieredPriceProduct && ticket.Reservations.Any())));
                    content.AddAttribute(113, "OnRemovePaymentPlanCallback",
                        EventCallback.Factory.Create<string>(this, () => OnPaymentPlanLineRemove(ticket.LineId)));
                    content.AddAttribute(114, "OnEditFixedStartDateCallback",
                        EventCallback.Factory.Create<BasketLineInfo>(this, OnEditFixedStartDate));
                    content.AddAttribute(115, "OnEditRentalPackageCallback",
                        EventCallback.Factory.Create<(UpdateRentalPackageRequest, Dictionary<int, string>)>(this,
                            v => OnEditRentalPackage(v.Item1, v.Item2)));
                    content.AddAttribute(116, "AddonProductRequiresSameFixedStartDateAsParentProduct",
                        _productSettings.AddonProductRequiresSameFixedStartDateAsParentProduct);
                    content.CloseComponent();
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }

            // Extras lines follow the ticket lines in the same earliest-date order; they get no
            // fixed-start-date edit callback.
            foreach (var extras in BasketExtensions.OrderByEarliestDate(_basketInfo.ExtrasInfo.Lines))
            {
                builder.OpenComponent<Card>(117);
                builder.AddAttribute(118, "ShowTitle", false);
                builder.AddAttribute(119, "PaddingDisabled", true);
                builder.AddAttribute(120, "CardContent", (RenderFragment)(content =>
                {
                    content.OpenElement(121, "div");
                    content.AddAttribute(122, "class", "p-3");
                    content.AddAttribute(123, CssScope);
                    content.OpenComponent<CartSummaryLine>(124);
                    content.AddAttribute(125, "IsLoading", _clearingBasket || _activityMonitor.IsLoading);
                    content.AddAttribute(126, "Line", (BasketLineInfo)extras);
                    content.AddAttribute(127, "IsCompact", true);
                    content.AddAttribute(128, "RemoveLineCallback",
                        EventCallback.Factory.Create<BasketLineInfo>(this, l => OnRemoveLine(l, false)));
                    content.AddAttribute(129, "OnRemovePaymentPlanCallback",
                        EventCallback.Factory.Create<string>(this, OnPaymentPlanLineRemove));
                    content.AddAttribute(130, "OnEditRentalPackageCallback",
                        EventCallback.Factory.Create<(UpdateRentalPackageRequest, Dictionary<int, string>)>(this,
                            v => OnEditRentalPackage(v.Item1, v.Item2)));
                    content.CloseComponent();
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "cart-summary__order-subsummary mt-2");
            builder.AddAttribute(134, CssScope);
            builder.OpenElement(135, "div");
            builder.AddAttribute(136, CssScope);
            builder.OpenComponent<Text>(137);
            builder.AddAttribute(138, "Typography", Typography.H6);
            builder.AddAttribute(139, "ChildContent",
                (RenderFragment)(content => content.AddContent(140, _localizer["Order Summary"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(141, DividerMarkup);
            builder.OpenElement(142, "div");
            builder.AddAttribute(143, "class", "d-flex flex-column");
            builder.AddAttribute(144, CssScope);
            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "d-flex w-100 justify-content-between");
            builder.AddAttribute(147, CssScope);
            builder.OpenComponent<Text>(148);
            builder.AddAttribute(149, "Typography", Typography.Subtitle1);
            builder.AddAttribute(150, "DisableMargin", true);
            builder.AddAttribute(151, "ChildContent",
                (RenderFragment)(content => content.AddContent(152, _localizer["Subtotal"].Value)));
            builder.CloseComponent();
            builder.OpenComponent<Text>(154);
            builder.AddAttribute(155, "Class", "fw-bold");
            builder.AddAttribute(156, "Typography", Typography.Subtitle1);
            builder.AddAttribute(157, "DisableMargin", true);
            builder.AddAttribute(158, "ChildContent",
                (RenderFragment)(content => content.AddContent(159, _cultureProvider.FormatCurrency(_basketInfo.Subtotal))));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(160, DividerMarkup);
            builder.CloseElement();

            // A positive payment plan total switches the Total row from H6 to Subtitle1, so "Total
            // Due Now" becomes the emphasised figure; at 0 the Total row stays H6 and no plan rows
            // render.
            var hasPaymentPlan = _basketInfo.BaseAndInclusiveTaxTotalPaymentPlan > decimal.Zero;
            var totalTypography = hasPaymentPlan ? Typography.Subtitle1 : Typography.H6;

            builder.OpenElement(162, "div");
            builder.AddAttribute(163, "class", "cart-summary__order-summary");
            builder.AddAttribute(164, CssScope);
            builder.OpenElement(165, "div");
            builder.AddAttribute(166, "class", "mb-3");
            builder.AddAttribute(167, CssScope);
            builder.OpenElement(168, "div");
            builder.AddAttribute(169, "class", "d-flex align-items-center justify-content-between");
            builder.AddAttribute(170, CssScope);
            builder.OpenComponent<Text>(171);
            builder.AddAttribute(172, "Typography", totalTypography);
            builder.AddAttribute(173, "DisableMargin", true);
            builder.AddAttribute(174, "ChildContent",
                (RenderFragment)(content => content.AddContent(175, _localizer["Total"].Value)));
            builder.CloseComponent();
            builder.OpenComponent<Text>(177);
            builder.AddAttribute(178, "Class", "fw-bold");
            builder.AddAttribute(179, "Typography", totalTypography);
            builder.AddAttribute(180, "DisableMargin", true);
            builder.AddAttribute(181, "ChildContent",
                (RenderFragment)(content => content.AddContent(182, _cultureProvider.FormatCurrency(_basketInfo.Total))));
            builder.CloseComponent();
            builder.CloseElement();

            // The savings caption renders only for a strictly positive Savings amount.
            if (_basketInfo.Savings > decimal.Zero)
            {
                builder.OpenComponent<Text>(183);
                builder.AddAttribute(184, "Typography", Typography.Caption);
                builder.AddAttribute(185, "Class", "evberel-text--success");
                builder.AddAttribute(186, "DisableMargin", true);
                builder.AddAttribute(187, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(188,
                        _localizer["Includes savings of {0}", _cultureProvider.FormatCurrency(_basketInfo.Savings)].Value)));
                builder.CloseComponent();
            }

            // Adds the payment plan amount, a divider, then a bold Total Due Now row showing
            // BaseAndInclusiveTaxTotalDueNow.
            if (hasPaymentPlan)
            {
                builder.OpenElement(189, "div");
                builder.AddAttribute(190, "class", "d-flex align-items-center justify-content-between pt-2");
                builder.AddAttribute(191, CssScope);
                builder.OpenComponent<Text>(192);
                builder.AddAttribute(193, "Typography", Typography.Subtitle1);
                builder.AddAttribute(194, "DisableMargin", true);
                builder.AddAttribute(195, "ChildContent",
                    (RenderFragment)(content => content.AddContent(196, _localizer["Payment Plan"].Value)));
                builder.CloseComponent();
                builder.OpenComponent<Text>(198);
                builder.AddAttribute(199, "Class", "fw-bold");
                builder.AddAttribute(200, "Typography", Typography.Subtitle1);
                builder.AddAttribute(201, "DisableMargin", true);
                builder.AddAttribute(202, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(203, _cultureProvider.FormatCurrency(_basketInfo.BaseAndInclusiveTaxTotalPaymentPlan))));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(204, DividerMarkup);
                builder.OpenElement(205, "div");
                builder.AddAttribute(206, "class", "d-flex align-items-center justify-content-between");
                builder.AddAttribute(207, CssScope);
                builder.OpenComponent<Text>(208);
                builder.AddAttribute(209, "Typography", Typography.H6);
                builder.AddAttribute(210, "DisableMargin", true);
                builder.AddAttribute(211, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(212, "b");
                    content.AddAttribute(213, CssScope);
                    content.AddContent(214, _localizer["Total Due Now"].Value);
                    content.CloseElement();
                }));
                builder.CloseComponent();
                builder.OpenComponent<Text>(216);
                builder.AddAttribute(217, "Class", "fw-bold");
                builder.AddAttribute(218, "Typography", Typography.H6);
                builder.AddAttribute(219, "DisableMargin", true);
                builder.AddAttribute(220, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(221, _cultureProvider.FormatCurrency(_basketInfo.BaseAndInclusiveTaxTotalDueNow))));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(223, "div");
            builder.AddAttribute(224, "class", "d-flex flex-column gap-2 mb-4");
            builder.AddAttribute(225, CssScope);
            builder.OpenComponent<Button>(226);
            builder.AddAttribute(227, "CssClass", "py-3");
            builder.AddAttribute(228, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToCheckout));
            // Disabled during a clear or any monitored call, so checkout cannot start mid-edit.
            builder.AddAttribute(229, "Disabled", _clearingBasket || _activityMonitor.IsLoading);
            builder.AddAttribute(230, "ChildContent",
                (RenderFragment)(content => content.AddContent(231, _localizer["Checkout"].Value)));
            builder.CloseComponent();
            builder.OpenComponent<Button>(233);
            builder.AddAttribute(234, "CssClass", "py-3");
            // Closes the slideout and leaves the basket as it is.
            builder.AddAttribute(235, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
            builder.AddAttribute(236, "Variant", Variant.Tertiary);
            builder.AddAttribute(237, "ChildContent",
                (RenderFragment)(content => content.AddContent(238, _localizer["Continue Shopping"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// This reads the current state snapshot before subscribing. The view_cart event fires here
    /// only if a basket is already loaded; otherwise the first Changed notification with a basket fires it.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _basketInfo = _evberelState.Basket.GetItem();
        _failedToLoadBasket = _evberelState.FailedToLoadBasket.GetItem();
        // Read now so the failure banner below can show before any state subscription exists.
        var unexpectedErrorMessage = _bootstrapState.Bootstrap.GetItem().Settings.BasketUnexpectedErrorMessage;
        _productSettings = _bootstrapState.Bootstrap.GetItem().ProductSettings;

        if (_basketInfo is not null)
        {
            ViewedCart();
        }

        // The error banner appears only when there is no basket and the load-failure flag is set.
        if (_basketInfo is null && _failedToLoadBasket)
        {
            await OpenBanner(unexpectedErrorMessage, BasketStatus.Error);
        }

        // These three subscriptions are the same three that Dispose removes; a new handler added
        // here needs a matching removal there.
        _evberelState.Basket.Changed += BasketOnChanged;
        _evberelState.GuestServicesMode.Changed += GuestServicesModeChanged;
        // Makes every IsLoading transition from RunTask re-render the buttons and the loading bar.
        _activityMonitor.Changed += StateHasChanged;

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Recomputes the root padding from the current mode: any non-null mode item gives "pt-4", a
    /// null one gives an empty string, then re-renders.
    /// </summary>
    private async void GuestServicesModeChanged()
    {
        if (_evberelState.GuestServicesMode.GetItem() is not null)
        {
            _additionalPadding = "pt-4";
        }
        else
        {
            _additionalPadding = "";
        }

        StateHasChanged();
    }

    /// <summary>
    /// Replaces the snapshot with the latest basket, shows a warning banner if the basket carries
    /// warnings, sends view_cart if it has not been sent yet, then re-renders.
    /// </summary>
    private async void BasketOnChanged()
    {
        _basketInfo = _evberelState.Basket.GetItem();

        if (_basketInfo is not null && _basketInfo.BasketWarnings.Any())
        {
            // Only the first warning's message is shown, always with the Destructive variant; the
            // Any check above guarantees a first element exists.
            await OpenBanner(_basketInfo.BasketWarnings.FirstOrDefault()!.Message, BasketStatus.Error);
        }

        // The basket is emptied (null) on sign-out and when the app starts signed out; view_cart
        // waits for a basket.
        if (!_viewCartEvent && _basketInfo is not null)
        {
            ViewedCart();
        }

        StateHasChanged();
    }

    /// <summary>
    /// Builds the view-cart event from the current snapshot and bootstrap settings, then sets the
    /// flag that stops BasketOnChanged from sending it again.
    /// </summary>
    private void ViewedCart()
    {
        _googleAnalyticService.CreateEvent(
            new GAEventViewCart(_basketInfo, _bootstrapState.Bootstrap.GetItem().ToSettings()));
        _viewCartEvent = true;
    }

    /// <summary>
    /// Confirms and deletes one basket line. Guest-required lines that have add-ons get an extra
    /// add-on paragraph in the modal, and hasReservation changes both the header and the body. If
    /// the user cancels, nothing is called.
    /// </summary>
    private async Task OnRemoveLine(BasketLineInfo line, bool hasReservation)
    {
        var addonMessage = string.Empty;

        if (line is GuestRequiredProductLineInfo guestRequiredLineInfo && guestRequiredLineInfo.AddOns.Any())
        {
            addonMessage = _warningMessageService.GetAddonWarningBody();
        }

        var modalTitle = _warningMessageService.GetProductRemovalWarningHeader(line, hasReservation);
        var modalMessage = _warningMessageService.GetProductRemovalWarningBody(line, hasReservation);

        var shouldDelete = await ShouldDelete(modalTitle, modalMessage, addonMessage);

        if (!shouldDelete)
        {
            return;
        }

        // Running through the monitor sets IsLoading for the length of the call, which disables
        // the buttons and shows the loading bar.
        var result = await _activityMonitor.RunTask(_basketService.DeleteLine(line.LineId));

        if (result.PromptBanner)
        {
            // Uses a fixed localized message rather than result.Reason, while result.Status still
            // picks the banner variant through OpenBanner.
            await OpenBanner(_localizer["An error occurred trying to remove the product. Please try again later."],
                result.Status);
        }
    }

    /// <summary>
    /// The line id defaults to an empty string when a caller passes none; after confirmation it
    /// removes the payment plan and shows result.Reason when the result asks for a banner.
    /// </summary>
    private async Task OnPaymentPlanLineRemove(string lineId = "")
    {
        var shouldDelete = await ShouldDelete(_localizer["Remove Payment Plan?"], _localizer[""]);

        if (shouldDelete)
        {
            var result = await _activityMonitor.RunTask(_basketService.RemovePaymentPlanLine(lineId));
            if (result.PromptBanner)
            {
                OpenBanner(result.Reason, result.Status);
            }
        }
    }

    /// <summary>
    /// Confirms and deletes a guest by reference. The reservation flag is true only if some line of
    /// that guest has reservations and is not tiered-priced. The "is true" check turns a missing
    /// guest or null Lines into false.
    /// </summary>
    private async Task OnRemoveGuest(Guid reference)
    {
        var guestInfo =
            _basketInfo!.GuestInfos.FirstOrDefault(x => x.Reference == reference);

        var containsProductsWithReservation =
            (_basketInfo?.GuestInfos.FirstOrDefault(x => x.Reference == reference)?.Lines?.Any(x =>
                x.Reservations.Any() && !x.IsTieredPriceProduct)) is true;

        var modalTitle = _warningMessageService.GetGuestRemovalWarningHeader();
        // The guest's first name is read from the first lookup, which assumes the reference
        // matches a guest in the current snapshot.
        var modalMessage =
            _warningMessageService.GetGuestRemovalWarningBody(guestInfo!.FirstName, containsProductsWithReservation);

        var shouldDelete = await ShouldDelete(modalTitle, modalMessage);

        if (!shouldDelete)
        {
            return;
        }

        var result = await _activityMonitor.RunTask(_basketService.DeleteGuest(reference));

        if (result.PromptBanner)
        {
            await OpenBanner(result.Reason, result.Status);
        }
    }

    /// <summary>
    /// Sets _clearingBasket and re-renders before the call, so the spinner shows and the loading
    /// bar stays hidden. The flag reset is rendered when the event callback completes, because
    /// ComponentBase re-renders after a handler finishes.
    /// </summary>
    private async Task ClearBasket()
    {
        var shouldDelete = await ShouldDelete(_localizer["Clear Cart?"],
            _localizer["Are you sure you want to clear your cart?"]);

        if (!shouldDelete)
        {
            return;
        }

        _clearingBasket = true;
        StateHasChanged();

        var result = await _activityMonitor.RunTask(_basketService.ClearBasket());

        _clearingBasket = false;

        if (result.PromptBanner)
        {
            await OpenBanner(result.Reason, result.Status);
        }
    }

    /// <summary>
    /// Opens ActionModal with the given title, body and optional add-on text. It returns true only
    /// when the modal was not cancelled and its Result is the boolean true; a dismissal or any
    /// other result counts as no.
    /// </summary>
    private async Task<bool> ShouldDelete(string title, string message, string? addonContent = null)
    {
        var result = await _evberelModalService.Open(new ModalRequest(typeof(ActionModal), false, false,
            new Dictionary<string, object>
            {
                { nameof(ActionModal.Title), title },
                { nameof(ActionModal.Content), message },
                { nameof(ActionModal.AddonContent), addonContent! }
            }));

        return result is { Cancelled: false, Result: true };
    }

    /// <summary>
    /// Checkout flow. A failed permission check shows a banner; otherwise the cart is fetched, and
    /// a null cart ends the flow silently. An upsell may be offered once, then a missing token
    /// sends the user to sign-in, while a signed-in user with error-free lines goes to the Products
    /// step. The token is read before any awaits.
    /// </summary>
    private async Task NavigateToCheckout()
    {
        var authState = _authState?.Token?.GetItem();
        if (await CanCheckout())
        {
            var isUpsellPresent = _cookieStorageService.GetIsUpsellPresent();
            _checkoutInfo = await _cartService.GetCart();

            if (_checkoutInfo is not null)
            {
                // The upsell cookie is set before the modal opens, so it is offered at most once
                // while that cookie persists, even if the user cancels.
                if (!isUpsellPresent && _checkoutInfo.OptionalExtras.Any())
                {
                    _cookieStorageService.SetUpSellPresent(true);
                    await UpsellExtras(_checkoutInfo.OptionalExtras);
                }

                // An empty or whitespace token sends the user to sign-in after any upsell, and the
                // slideout closes.
                if (string.IsNullOrWhiteSpace(authState))
                {
                    _navigationManager.NavigateTo("/signin");
                    Instance.Cancel.Invoke();
                }
                else
                {
                    // Only lines under GuestInfos are inspected here; any line with errors stops
                    // navigation and leaves the slideout open.
                    if (_basketInfo!.GuestInfos.SelectMany(guestInfo => guestInfo.Lines)
                        .Any(line => line.Errors.Any()))
                    {
                        _bannerService.Open(_localizer["One or more items in your cart has an error, please review and try again."],
                            BannerVariant.Destructive);
                        return;
                    }
                    
                    // Uses _checkoutInfo, which UpsellExtras may have replaced with the updated
                    // cart.
                    _googleAnalyticService.CreateEvent(new GAEventBeginCheckout(_checkoutInfo.BasketInfo,
                        _bootstrapState.Bootstrap.GetItem().ToSettings()));
                    var nextPage = await _checkoutStepService.GetCheckoutStepUrl(CheckoutStep.Products);
                    _navigationManager.NavigateTo(nextPage); 

                    Instance.Cancel.Invoke();
                }
            }
        }
        else
        {
           _bannerService.Open(_localizer["Insufficient Permission"], BannerVariant.Destructive);
        }
    }

    /// <summary>
    /// Shows the extras upsell with the offered extras and the basket's current extras. A non-empty
    /// list of chosen EProductExtra items is added through the monitor. A non-null returned cart
    /// replaces _checkoutInfo and triggers a success banner; the method returns false on every
    /// path.
    /// </summary>
    private async Task<bool> UpsellExtras(List<EProductExtraResponse> extras)
    {
        var result = await _evberelModalService.Open(new ModalRequest(typeof(UpsellExtrasModal), true, true,
            new Dictionary<string, object>
            {
                { nameof(UpsellExtrasModal.Extras), extras },
                { nameof(UpsellExtrasModal.CurrentExtras), _basketInfo!.ExtrasInfo }
            }));

        if (!result.Cancelled && result.Result is List<EProductExtra> data && data.Any())
        {
            StateHasChanged();
            var cart = await _activityMonitor.RunTask(_cartService.AddExtrasToBasket(data));
            StateHasChanged();

            if (cart is not null)
            {
                _checkoutInfo = cart;
                _bannerService.Open(_localizer["Your cart has been updated successfully."],
                    BannerVariant.Default);
            }
        }

        return false;
    }

    /// <summary>
    /// Opens the fixed-start-date editor for a line, which needs a FixedStartDate value, plus its
    /// minimum and maximum dates. ValidateFixedStartDate is handed to the modal to call. A success
    /// banner shows only when the modal returns a valid validation response.
    /// </summary>
    private async Task OnEditFixedStartDate(BasketLineInfo request)
    {
        var result = await _evberelModalService.Open(new ModalRequest(typeof(EditFixedStartDateModal), true, true,
            new Dictionary<string, object>
            {
                { nameof(EditFixedStartDateModal.LineId), request.LineId },
                { nameof(EditFixedStartDateModal.StartDate), request.FixedStartDate!.Value },
                { nameof(EditFixedStartDateModal.MinimumStartDate), request.MinimumStartDate! },
                { nameof(EditFixedStartDateModal.MaximumStartDate), request.MaximumStartDate! },
                {
                    nameof(EditFixedStartDateModal.ValidateStartDateFunc),
                    new Func<UpdateFixedStartDateRequest, Task<UpdateFixedStartDateValidationResponse>>(
                        ValidateFixedStartDate)
                }
            }));

        if (!result.Cancelled)
        {
            if (result.Result is UpdateFixedStartDateValidationResponse { IsValid: true })
            {
                await OpenBanner(_localizer["Start date successfully updated."]);
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Performs the update itself through UpdateStartDate and reports it as validation. Any status
    /// other than Error counts as valid, and Reason becomes the message shown by the modal.
    /// </summary>
    public async Task<UpdateFixedStartDateValidationResponse> ValidateFixedStartDate(
        UpdateFixedStartDateRequest request)
    {
        var result = await _basketService.UpdateStartDate(request);
        return new UpdateFixedStartDateValidationResponse
        {
            IsValid = result.Status != BasketStatus.Error,
            ValidationMessage = result.Reason
        };
    }

    /// <summary>
    /// Opens the rental package editor with the line's current package id and the available
    /// options, handing it SaveRentalPackage to perform the save. The banner shows when the modal
    /// closes uncancelled with a bool result.
    /// </summary>
    private async Task OnEditRentalPackage(UpdateRentalPackageRequest request,
        Dictionary<int, string> rentalPackageOptions)
    {
        var result = await _evberelModalService.Open(new ModalRequest(typeof(EditRentalPackageModal), true, true,
            new Dictionary<string, object>
            {
                { nameof(EditRentalPackageModal.LineId), request.LineId },
                { nameof(EditRentalPackageModal.RentalPackageId), request.RentalPackageId },
                { nameof(EditRentalPackageModal.RentalPackageOptions), rentalPackageOptions },
                {
                    nameof(EditRentalPackageModal.OnSaveFunc),
                    new Func<UpdateRentalPackageRequest, Task<bool>>(SaveRentalPackage)
                }
            }));

        if (!result.Cancelled && result.Result is bool savedSuccessfully)
        {
            await OpenBanner(_localizer["Rental package successfully updated."]);
            StateHasChanged();
        }
    }

    /// <summary>
    /// Any status other than Error counts as saved.
    /// </summary>
    private async Task<bool> SaveRentalPackage(UpdateRentalPackageRequest request)
    {
        var result = await _basketService.UpdateRentalPackage(request);
        return result.Status != BasketStatus.Error;
    }

    /// <summary>
    /// NoError maps to the Default banner and every other status to Destructive; nothing inside
    /// awaits, so the returned task is already complete.
    /// </summary>
    private async Task OpenBanner(string message, BasketStatus status = BasketStatus.NoError)
    {
        var variant = status == BasketStatus.NoError
            ? BannerVariant.Default
            : BannerVariant.Destructive;
        _bannerService.Open(message, variant);
    }

    /// <summary>
    /// Fetches the basket-editing state and guest services mode, caching the mode. With no editing
    /// state (null or empty) and a mode that is absent or not enabled, checkout is allowed without
    /// asking the service; for example, a mode with Enabled true defers to _gsService.CanCheckout.
    /// </summary>
    private async Task<bool> CanCheckout()
    {
        var guestServicesState = await _gsService.GetBasketEditingState();
        var guestServicesMode = await _gsService.GetGuestServiceModeState();
        _guestServicesMode = guestServicesMode;

        if (string.IsNullOrEmpty(guestServicesState) && _guestServicesMode?.Enabled != true)
        {
            return true;
        }

        return await _gsService.CanCheckout();
    }

    /// <summary>
    /// Without these removals, the shared state and the monitor would keep calling handlers and
    /// StateHasChanged on a disposed component.
    /// </summary>
    public void Dispose()
    {
        _evberelState.Basket.Changed -= BasketOnChanged;
        _evberelState.GuestServicesMode.Changed -= GuestServicesModeChanged;
        _activityMonitor.Changed -= StateHasChanged;
    }
}
