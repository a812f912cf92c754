/*
 * Shows the confirmation page for the order whose id comes from the route. In Client render mode,
 * OnInitializedAsync loads the placed order through an ActivityMonitor. That monitor is also
 * handed to ActivityStatusView, which picks between the loading fragment and the loaded fragment.
 * Initialization also reads the confirmation texts from bootstrap settings, closes the basket
 * slide-out and, in guest-services mode, releases the basket. GetOrderInfo sends analytics events
 * and turns load failures into an error message, with sign-in buttons on a 401. The loaded view
 * renders one of three headers (stored-value top-up, reservation reschedule or placed order), and
 * only a placed order gets the summary and payment breakdown.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Pages.Checkout.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Exceptions;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using System.Net;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.SEOModule.Shared.Client;
using TraderX.Core.Essentials.Client.Components;
using BlazorPro.BlazorSize;
using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.Essentials.Shared.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Components.Shared;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

namespace Evberel.Ecommerce.Client.Pages.Checkout;

/// <summary>
/// The OrderId route segment binds to the OrderId parameter below, and the page renders inside
/// CheckoutLayout.
/// </summary>
[Layout(typeof(CheckoutLayout))]
[Route("/checkout/confirmation/{OrderId}")]
[SEOHint("Confirmation")]
public class Confirmation : ComponentBase
{
    /// <summary>
    /// Dependency injection sets these properties before OnInitializedAsync runs; the null!
    /// initializers only silence nullable warnings.
    /// </summary>
    [Inject] private IEvberelSlideOutService _slideOutService { get; set; } = null!;
    [Inject] private GuestServicesService _gsService { get; set; } = null!;
    [Inject] private ILoginHelperService _loginHelperService { get; set; } = null!;
    [Inject] private IBootstrapState _bootstrapState { get; set; } = null!;
    [Inject] private ILocalStorageService _localStorage { get; set; } = null!;
    [Inject] private IGoogleAnalyticService _googleAnalyticService { get; set; } = null!;
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private CookieStorageService _cookieStorageService { get; set; } = null!;
    [Inject] private IOrderApi _orderApi { get; set; } = null!;
    [Inject] private UserService _userService { get; set; } = null!;
    [Inject] private IGuestStoredValueApi _guestStoredValueApi { get; set; } = null!;
    [Inject] private IRenderMode _renderMode { get; set; } = null!;
    [Inject] private IEvberelState _evberelState { get; set; } = null!;
    [Inject] private ICultureProvider _cultureProvider { get; set; } = null!;
    [Inject] private IStringLocalizer<Confirmation> _localizer { get; set; } = null!;

    /// <summary>
    /// Filled from the {OrderId} route segment; GetOrderInfo passes it with a null-forgiving
    /// operator because the route always supplies a value.
    /// </summary>
    [Parameter]
    public string? OrderId { get; set; }
    /// <summary>
    /// Awaited in both OnInitializedAsync and OnAfterRenderAsync; if it is missing, the
    /// null-conditional chain compares null to true, so the user counts as not signed in.
    /// </summary>
    [CascadingParameter] private Task<AuthenticationState>? ExistingCascadedAuthenticationState { get; set; }

    /// <summary>
    /// Stays null until GetOrderInfo succeeds and remains null if it fails; the render helpers that
    /// use _orderInfo! are reached only through RenderLoaded's non-null branch.
    /// </summary>
    private OrderConfirmationInfo? _orderInfo;
    /// <summary>
    /// Set at the end of Client-mode initialization: true when guest-services mode is unknown or
    /// disabled, so operators in guest-services mode never see Continue Shopping.
    /// </summary>
    private bool _displayContinueShoppingButton = false;
    /// <summary>
    /// The same instance is given to ActivityStatusView and used to run GetOrderInfo, which ties
    /// the loader and loaded views to that task.
    /// </summary>
    private readonly ActivityMonitor _orderMonitor = new();
    /// <summary>
    /// These four texts are copied from bootstrap settings only in Client mode; in other modes they
    /// stay null and render as empty text.
    /// </summary>
    private string? _orderConfirmationTitle;
    private string? _orderConfirmationMessage;
    private string? _orderReservationMessage;
    private string? _reservationRescheduledNotice;
    /// <summary>
    /// Loaded only for authenticated users; RenderTopUp and RenderReservationUpdate read its
    /// ContactEmail for the receipt line.
    /// </summary>
    private SimpleGuestProfile? guestProfile;
    /// <summary>
    /// Fetched during Client initialization; it decides both the basket release and whether
    /// Continue Shopping appears.
    /// </summary>
    private GuestServicesMode? _guestServicesMode;

    /// <summary>
    /// Set by GetOrderInfo when loading fails; while it is non-empty, RenderLoaded shows the error
    /// view instead of any order content.
    /// </summary>
    private string? _error = null;
    /// <summary>
    /// True only after an Unauthorized response, which adds the Sign In and Return to Store buttons
    /// to the error view.
    /// </summary>
    private bool _userRequiresLogin = false;

    /// <summary>
    /// All three checks must pass: a loaded top-up order with IsFriendsAndFamilyStoredValueTopUp
    /// false keeps the stored-value profile link and text.
    /// </summary>
    private bool _isFriendsAndFamilyStoredValueTopUp => _orderInfo is not null && _orderInfo.IsStoredValueTopUp && _orderInfo.IsFriendsAndFamilyStoredValueTopUp;
    /// <summary>
    /// Destination of the second button on the top-up header, paired with _returnToProfileText
    /// below so the link and its label always match.
    /// </summary>
    private string _returnToProfileLink => !_isFriendsAndFamilyStoredValueTopUp
        ? "/Account/Payments/StoredValue"
        : "/Account/Friends/Relationships";

    private string _returnToProfileText => !_isFriendsAndFamilyStoredValueTopUp
        ? _localizer["Return To Profile"].Value
        : _localizer["Return To Friends and Family"].Value;

    /// <summary>
    /// Checks guest lines first; if Guests is null or none of its lines has a reservation, it falls
    /// through to TicketLines, so an order with reservation-free guests but one reserved ticket
    /// line still returns true. Only ticket-line reservations are null-checked here.
    /// </summary>
    private bool _orderHasReservations
    {
        get
        {
            if (_orderInfo?.Guests is not null && _orderInfo.Guests.Any(g => g.Lines.Any(l => l.Reservations.Any())))
            {
                return true;
            }
            else if (_orderInfo?.TicketLines is not null)
            {
                return _orderInfo.TicketLines.Any(l => l.Reservations is not null && l.Reservations.Any());
            }

            return false;
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders; they
    /// must stay unique and increasing within each method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SEORenderer>(0);
        builder.AddAttribute(1, "Scope", "Confirmation");
        builder.CloseComponent();

        // The page title is the localized "Order Confirmation" string, wrapped by TextContent as a
        // plain text fragment.
        builder.OpenComponent<EvberelTitle>(2);
        builder.AddAttribute(3, "ChildContent", TextContent(_localizer["Order Confirmation"].Value));
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "w-100 d-flex justify-content-center confirmation__bg");
        // ActivityStatusView gets both fragments and the monitor, so this method never branches on
        // loading state itself.
        builder.OpenComponent<ActivityStatusView>(6);
        builder.AddAttribute(7, "Monitor", _orderMonitor);
        builder.AddAttribute(8, "Initializing", new RenderFragment(RenderInitializing));
        builder.AddAttribute(9, "Loaded", new RenderFragment(RenderLoaded));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Used as ActivityStatusView's Initializing fragment, a centred loader with a localized
    /// message.
    /// </summary>
    private void RenderInitializing(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mt-5");
        builder.OpenComponent<Loader>(2);
        builder.AddAttribute(3, "Message", _localizer["Loading your order..."].Value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The error check comes first, so an error wins even if an order object exists. When both are
    /// empty, as in non-Client render modes, only the outer div is emitted.
    /// </summary>
    private void RenderLoaded(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "confirmation__body g-0 my-0 my-lg-5 mw-100");

        if (!string.IsNullOrEmpty(_error))
        {
            // Regions give RenderError its own sequence space, so its numbers starting at 0 cannot
            // clash with this method's.
            builder.OpenRegion(2);
            RenderError(builder);
            builder.CloseRegion();
        }
        else if (_orderInfo is not null)
        {
            builder.OpenComponent<TextCard>(3);
            builder.AddAttribute(4, "Class", "mb-3");
            builder.AddAttribute(5, "CardContent", new RenderFragment(RenderConfirmationHeader));
            builder.CloseComponent();

            // Top-ups and reservation updates show only the header card; the order summary,
            // payment breakdown and reservation caption belong to placed orders.
            if (!_orderInfo.IsStoredValueTopUp && !_orderInfo.IsReservationUpdate)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "bg-white p-2 p-lg-5");

                builder.OpenComponent<ConfirmationOrderSummary>(8);
                builder.AddAttribute(9, "OrderInfo", _orderInfo);
                builder.CloseComponent();

                builder.AddMarkupContent(10, "<hr>");

                builder.OpenComponent<TextCard>(11);
                builder.AddAttribute(12, "Class", "pt-0");
                builder.AddAttribute(13, "CardContent", new RenderFragment(RenderPaymentSummary));
                builder.CloseComponent();

                // The caption text is the bootstrap reservation message; it appears only when some
                // guest or ticket line holds a reservation.
                if (_orderHasReservations)
                {
                    builder.OpenComponent<TextCard>(14);
                    builder.AddAttribute(15, "Class", "pt-0");
                    // Inline fragment: the lambda's builder is the card's own, so AddText starts
                    // again at sequence 0.
                    builder.AddAttribute(16, "CardContent", new RenderFragment(card =>
                        AddText(card, 0, TextContent(_orderReservationMessage), Typography.Caption)));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Shows a fixed empty-state image, the localized error text and, for 401 failures only, the
    /// sign-in and store buttons.
    /// </summary>
    private void RenderError(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column align-items-center gap-2");
        builder.AddMarkupContent(2, "<img class=\"p-4 w-50 align-self-center justify-content-center error-message-image\" src=\"images/empty/undraw_void_3ggu.svg\">");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "evberel-text--error text-center mb-2");
        AddText(builder, 5, TextContent(_error), disableMargin: true);
        builder.CloseElement();

        if (_userRequiresLogin)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex flex-column flex-md-row gap-2 ");

            builder.OpenComponent<Button>(8);
            // The click runs RedirectToLogin, which sends the user to login with this page as the
            // return route.
            builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RedirectToLogin));
            builder.AddAttribute(10, "ChildContent", TextContent(_localizer["Sign In"].Value));
            builder.CloseComponent();

            builder.OpenComponent<Button>(11);
            builder.AddAttribute(12, "Variant", Variant.Secondary);
            builder.AddAttribute(13, "Href", "/");
            builder.AddAttribute(14, "ChildContent", TextContent(_localizer["Return to Store"].Value));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Top-up is tested before reservation update, so an order with both flags set shows the top-up
    /// header; anything else counts as a placed order.
    /// </summary>
    private void RenderConfirmationHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row d-flex justify-content-center py-3");

        // Safe to dereference here because this fragment is only created inside RenderLoaded's
        // _orderInfo-not-null branch.
        if (_orderInfo!.IsStoredValueTopUp)
        {
            builder.OpenRegion(2);
            RenderTopUp(builder);
            builder.CloseRegion();
        }
        else if (_orderInfo.IsReservationUpdate)
        {
            builder.OpenRegion(3);
            RenderReservationUpdate(builder);
            builder.CloseRegion();
        }
        else
        {
            builder.OpenRegion(4);
            RenderOrderPlaced(builder);
            builder.CloseRegion();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The heading amount is the order SubTotal formatted by the culture provider, for example a
    /// SubTotal of 50 shown in the local currency format.
    /// </summary>
    private void RenderTopUp(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mb-3");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "text-center");
        AddText(builder, 4, HeaderContent(_localizer["Your top-up was successful for {0}", _cultureProvider.FormatCurrency(_orderInfo!.SubTotal)].Value), Typography.H3);
        builder.CloseElement();

        builder.AddMarkupContent(5, "<hr>");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex gap-2 flex-column text-center");
        // The email comes from guestProfile, which OnInitializedAsync loads only for signed-in
        // users.
        AddText(builder, 8, TextContent(_localizer["A receipt has been emailed to {0}", guestProfile!.ContactEmail].Value), Typography.Body2, cssClass: "mt-2");
        AddText(builder, 9, TextContent(_localizer["Please note that it may take a moment for your balance to update."].Value), Typography.Caption);
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex justify-content-center gap-2 pt-2");

        builder.OpenComponent<Button>(12);
        builder.AddAttribute(13, "Variant", Variant.Secondary);
        builder.AddAttribute(14, "CssClass", "py-1");
        builder.AddAttribute(15, "Href", "/");
        builder.AddAttribute(16, "ChildContent", TextContent(_localizer["Go To Store"].Value));
        builder.CloseComponent();

        builder.OpenComponent<Button>(17);
        builder.AddAttribute(18, "CssClass", "py-1");
        // Link and label come from the paired properties, which switch to the friends-and-family
        // relationships page when that top-up flag is set.
        builder.AddAttribute(19, "Href", _returnToProfileLink);
        builder.AddAttribute(20, "ChildContent", TextContent(_returnToProfileText));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Header for a rescheduled reservation: it shows the original order locator, the email notice,
    /// an optional HTML notice from settings and navigation buttons.
    /// </summary>
    private void RenderReservationUpdate(RenderTreeBuilder builder)
    {
        // The locator may be null at either level; it is then shown as "Order " with an empty
        // value, and the Return To Order button is left out.
        var originalOrderLocator = _orderInfo?.OrderReservationUpdateInfo?.OriginalOrderLocator;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mb-3");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "text-center");
        AddText(builder, 4, HeaderContent(_localizer["Your Reservation has successfully been rescheduled"].Value), Typography.H3);
        builder.AddMarkupContent(5, "<br>");
        AddText(builder, 6, TextContent(_localizer["Order {0}", originalOrderLocator ?? string.Empty].Value));
        builder.CloseElement();

        builder.AddMarkupContent(7, "<hr>");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex gap-2 flex-column");
        AddText(builder, 10, TextContent(_localizer["A confirmation email regarding your reservation update has been emailed to {0}", guestProfile!.ContactEmail].Value), Typography.Body2, cssClass: "mt-2");
        builder.CloseElement();

        builder.CloseElement();

        // Whitespace-only or missing notices are skipped so no empty padded div appears.
        if (!string.IsNullOrWhiteSpace(_reservationRescheduledNotice))
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "pt-2 pb-4");
            // MarkupString makes Blazor insert the setting's text as raw HTML instead of escaped
            // text.
            builder.AddContent(13, new MarkupString(_reservationRescheduledNotice));
            builder.CloseElement();
        }

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "text-center");
        AddText(builder, 16, TextContent(_localizer["Please note that your reservation details in your profile may take a moment to update."].Value), Typography.Caption);
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "d-flex justify-content-center gap-2 pt-2");

        builder.OpenComponent<Button>(19);
        builder.AddAttribute(20, "Variant", Variant.Secondary);
        builder.AddAttribute(21, "CssClass", "py-1");
        builder.AddAttribute(22, "Size", ButtonSize.Small);
        builder.AddAttribute(23, "Href", "/");
        builder.AddAttribute(24, "ChildContent", TextContent(_localizer["Go To Store"].Value));
        builder.CloseComponent();

        // The button depends on the locator read at the top, so it never appears without an order
        // to return to.
        if (originalOrderLocator is not null)
        {
            builder.OpenComponent<Button>(25);
            builder.AddAttribute(26, "Size", ButtonSize.Small);
            builder.AddAttribute(27, "CssClass", "py-1");
            builder.AddAttribute(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                // The locator is read again from _orderInfo when the button is clicked, not taken
                // from the local captured during render.
                _navigationManager.NavigateToAccountOrderDetails(_orderInfo?.OrderReservationUpdateInfo?.OriginalOrderLocator);
            }));
            builder.AddAttribute(29, "ChildContent", TextContent(_localizer["Return To Order"].Value));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Title and message come from bootstrap order settings; the two buttons below depend on
    /// guest-services mode and the order's waiver flag.
    /// </summary>
    private void RenderOrderPlaced(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "confirmation__header--content text-center px-5 px-lg-4");

        builder.OpenElement(2, "div");
        AddText(builder, 3, HeaderContent(_orderConfirmationTitle), Typography.H3);
        AddText(builder, 4, TextContent(_orderConfirmationMessage), Typography.Body1);
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex justify-content-center align-self-center pt-2 flex-column gap-2");

        // Hidden in guest-services mode, where the basket has already been released on load.
        if (_displayContinueShoppingButton)
        {
            builder.OpenComponent<Button>(7);
            builder.AddAttribute(8, "CssClass", "w-100");
            builder.AddAttribute(9, "Href", "/");
            builder.AddAttribute(10, "ChildContent", TextContent(_localizer["Continue Shopping"].Value));
            builder.CloseComponent();
        }

        // Shown when the order reports unsigned waivers, linking to the account waivers page.
        if (_orderInfo!.ShouldShowManageWaiver)
        {
            builder.OpenComponent<Button>(11);
            builder.AddAttribute(12, "CssClass", "w-100");
            builder.AddAttribute(13, "Href", "/account/overview/waivers");
            builder.AddAttribute(14, "Variant", Variant.Secondary);
            builder.AddAttribute(15, "ChildContent", TextContent(_localizer["Manage Unsigned Waivers"].Value));
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderPaymentSummary(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PaymentsList>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(RenderPaymentLines));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits, in order: subtotal, optional added taxes, optional surcharge, order total, then a
    /// block with optional payments and total paid, and finally an optional payment-plan line.
    /// </summary>
    private void RenderPaymentLines(RenderTreeBuilder builder)
    {
        var orderInfo = _orderInfo!;

        builder.OpenComponent<PaymentLine>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(RenderSubtotal));
        builder.CloseComponent();

        // Added taxes get their own line only when the list has entries; included taxes are shown
        // as captions under the order total instead.
        if (orderInfo.AddedTaxInfos.Any())
        {
            builder.OpenComponent<PaymentLine>(2);
            builder.AddAttribute(3, "ChildContent", new RenderFragment(RenderAddedTaxes));
            builder.CloseComponent();
        }

        // Only a positive surcharge amount adds a line; zero or negative values skip it.
        if (orderInfo.OrderTotalSurchargeAmountBaseAndInclusive > 0)
        {
            builder.OpenComponent<PaymentLine>(4);
            builder.AddAttribute(5, "ChildContent", new RenderFragment(RenderSurcharge));
            builder.CloseComponent();
        }

        builder.OpenComponent<PaymentLine>(6);
        builder.AddAttribute(7, "Class", "py-3");
        // Marks the order total as the final line unless a payment plan follows: a plan amount of
        // 0 gives Last = true, and 25 gives false and renders the plan block further down.
        builder.AddAttribute(8, "Last", orderInfo.TotalToBePaidByPaymentPlan <= 0);
        builder.AddAttribute(9, "ChildContent", new RenderFragment(RenderOrderTotal));
        builder.CloseComponent();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "mt-5");

        // Payments may be null or empty; in both cases the heading and list are skipped, but Total
        // Paid still renders.
        if (orderInfo.Payments is not null && orderInfo.Payments.Any())
        {
            builder.OpenComponent<PaymentLine>(12);
            builder.AddAttribute(13, "ChildContent", new RenderFragment(RenderPayments));
            builder.CloseComponent();
        }

        builder.OpenComponent<PaymentLine>(14);
        builder.AddAttribute(15, "ChildContent", new RenderFragment(RenderTotalPaid));
        builder.CloseComponent();

        builder.CloseElement();

        // Mirrors the Last flag above: the plan line appears exactly when the order total was not
        // marked last.
        if (orderInfo.TotalToBePaidByPaymentPlan > 0)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "mt-3");
            builder.OpenComponent<PaymentLine>(18);
            builder.AddAttribute(19, "ChildContent", new RenderFragment(RenderPaymentPlan));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Shows the localized subtotal label and formatted SubTotal on one row, with a savings caption
    /// underneath.
    /// </summary>
    private void RenderSubtotal(RenderTreeBuilder builder)
    {
        var orderInfo = _orderInfo!;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column w-100");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row justify-content-between w-100");
        AddText(builder, 4, TextContent(_localizer["Subtotal"].Value), Typography.H4, disableMargin: true);
        AddText(builder, 5, TextContent(_cultureProvider.FormatCurrency(orderInfo.SubTotal)), Typography.H4, disableMargin: true);
        builder.CloseElement();

        // The savings caption appears only for a positive TotalSaving, for example "Include
        // Savings of" followed by the formatted 5.00.
        if (orderInfo.TotalSaving > 0)
        {
            AddText(builder, 6, TextContent(_localizer["Include Savings of {0}", _cultureProvider.FormatCurrency(orderInfo.TotalSaving)].Value), Typography.Caption, disableMargin: true, cssClass: "evberel-text--success");
        }

        builder.CloseElement();
    }

    /// <summary>
    /// One row per added tax, with its display name on the left and its formatted amount on the
    /// right.
    /// </summary>
    private void RenderAddedTaxes(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column justify-content-between w-100");

        // The same sequence numbers repeat on every iteration, which Blazor allows inside loops;
        // without @key, rows are matched by position.
        foreach (var addedTax in _orderInfo!.AddedTaxInfos)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex justify-content-between");
            AddText(builder, 4, TextContent(_localizer["{0}", addedTax.DisplayName].Value), disableMargin: true);
            AddText(builder, 5, TextContent(_cultureProvider.FormatCurrency(addedTax.Amount)), disableMargin: true);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Shows the surcharge rate in the label and the base-plus-inclusive surcharge amount on the
    /// right.
    /// </summary>
    private void RenderSurcharge(RenderTreeBuilder builder)
    {
        var orderInfo = _orderInfo!;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-between w-100");
        AddText(builder, 2, TextContent(_localizer["Total Credit/Debit Card surcharge on order @ {0}%", orderInfo.SurchargeRate].Value), Typography.Body1, disableMargin: true);
        AddText(builder, 3, TextContent(_cultureProvider.FormatCurrency(orderInfo.OrderTotalSurchargeAmountBaseAndInclusive)), Typography.Body1, disableMargin: true);
        builder.CloseElement();
    }

    private void RenderOrderTotal(RenderTreeBuilder builder)
    {
        var orderInfo = _orderInfo!;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column w-100");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row justify-content-between w-100");
        AddText(builder, 4, TextContent(_localizer["Order Total"].Value), Typography.H4, disableMargin: true);
        // The headline total is TotalWithSurcharge, so it already contains any surcharge shown
        // above it.
        AddText(builder, 5, TextContent(_cultureProvider.FormatCurrency(orderInfo.TotalWithSurcharge)), Typography.H4, disableMargin: true);
        builder.CloseElement();

        // Each included tax adds a caption such as "Includes VAT of" followed by the formatted
        // amount; an empty list adds nothing.
        foreach (var includedTax in orderInfo.IncludedTaxInfos)
        {
            AddText(builder, 6, TextContent(_localizer["Includes {0} of {1}", includedTax.DisplayName, _cultureProvider.FormatCurrency(includedTax.Amount)].Value), Typography.Caption, disableMargin: true);
        }

        builder.CloseElement();
    }

    private void RenderPayments(RenderTreeBuilder builder)
    {
        var orderInfo = _orderInfo!;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column gap-1 w-100");
        AddText(builder, 2, TextContent(_localizer["Payments"].Value), Typography.H4, disableMargin: true);

        // Lists each payment's description and formatted amount; RenderPaymentLines only builds
        // this fragment when Payments is non-null and non-empty.
        foreach (var payment in orderInfo.Payments)
        {
            builder.OpenElement(3, "div");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-row justify-content-between w-100");
            // The description is used as a localizer key, so IStringLocalizer shows the
            // description text itself when no translation exists.
            AddText(builder, 6, TextContent(_localizer[payment.Description].Value), disableMargin: true);
            AddText(builder, 7, TextContent(_cultureProvider.FormatCurrency(payment.Amount)), disableMargin: true);
            builder.CloseElement();
            builder.CloseElement();
        }

        // The surcharge caption depends only on a positive rate, not on whether a surcharge line
        // was shown above.
        if (orderInfo.SurchargeRate > 0)
        {
            AddText(builder, 8, TextContent(_localizer["Includes Credit/Debit Card surcharge @ {0}% of ${1}", orderInfo.SurchargeRate, orderInfo.DueNowSurchargeFullAmount].Value), Typography.Caption, disableMargin: true);
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Emits two Text components with no wrapper, leaving the layout to the enclosing PaymentLine.
    /// </summary>
    private void RenderTotalPaid(RenderTreeBuilder builder)
    {
        AddText(builder, 0, TextContent(_localizer["Total Paid"].Value), Typography.H4, disableMargin: true);
        AddText(builder, 1, TextContent(_cultureProvider.FormatCurrency(_orderInfo!.TotalPaid)), Typography.H4, disableMargin: true);
    }

    /// <summary>
    /// Shows the amount left for the payment plan and a caption pointing to the receipt for
    /// details.
    /// </summary>
    private void RenderPaymentPlan(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column w-100");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row justify-content-between w-100");
        AddText(builder, 4, TextContent(_localizer["To be paid via Payment Plan"].Value), Typography.H4, disableMargin: true);
        AddText(builder, 5, TextContent(_cultureProvider.FormatCurrency(_orderInfo!.TotalToBePaidByPaymentPlan)), Typography.H4, disableMargin: true);
        builder.CloseElement();

        AddText(builder, 6, TextContent(_localizer["(please see receipt for details)"].Value), Typography.Caption, disableMargin: true);

        builder.CloseElement();
    }

    /// <summary>
    /// AddContent with a string renders escaped text, and a null string renders nothing, so the
    /// unset bootstrap texts give empty output.
    /// </summary>
    private static RenderFragment TextContent(string? text) => builder => builder.AddContent(0, text);

    /// <summary>
    /// Same as TextContent, but wraps the text in a span carrying the header spacing class.
    /// </summary>
    private static RenderFragment HeaderContent(string? text) => builder =>
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "confirmation__header--spacing");
        builder.AddContent(2, text);
        builder.CloseElement();
    };

    /// <summary>
    /// Wraps a shared Text component in a region opened at the caller's sequence, so calls from
    /// loops or fragments can reuse inner numbers 0 to 4. Optional attributes are added only when
    /// given, which leaves the component's own defaults in place otherwise.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, RenderFragment content, Typography? typography = null, bool disableMargin = false, string? cssClass = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Text>(0);
        if (disableMargin)
        {
            builder.AddAttribute(1, "DisableMargin", true);
        }
        if (cssClass is not null)
        {
            builder.AddAttribute(2, "Class", cssClass);
        }
        if (typography is not null)
        {
            builder.AddAttribute(3, "Typography", typography.Value);
        }
        builder.AddAttribute(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        // Runs before any mode check, so the up-sell flag is cleared in every render mode.
        _cookieStorageService.RemoveUpSellPresent();

        // The profile is loaded for signed-in users in every render mode, before the Client-only
        // block below.
        if ((await ExistingCascadedAuthenticationState)?.User?.Identity?.IsAuthenticated == true)
        {
            guestProfile = await _userService.UserProfile.LazyGet();
        }

        // All loading, analytics and basket release run in the browser (Client render mode).
        if (_renderMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
        {
            // On failure, GetOrderInfo returns null and sets _error, so the steps below still run
            // and the loaded view shows the error.
            _orderInfo = await _orderMonitor.RunTask(GetOrderInfo());

            // One bootstrap snapshot supplies all four display texts that follow.
            var bootstrapInfo = _bootstrapState.Bootstrap.GetItem();

            _orderConfirmationTitle = bootstrapInfo.OrderSettings.OrderConfirmationPageTitle;
            _orderConfirmationMessage = bootstrapInfo.OrderSettings.OrderConfirmationPageMessage;
            _orderReservationMessage = bootstrapInfo.OrderSettings.OrderConfirmationPageReservationMessage;
            _reservationRescheduledNotice = bootstrapInfo.Settings.ReservationRescheduledNotice;

            // Closes any open basket slide-out, matched by its component type.
            _slideOutService.ForceClose(new SlideOutCloseRequest(x => x.Component == typeof(BasketSlideout)));

            _guestServicesMode = await _gsService.GetGuestServiceModeState();

            // The basket is released only when an order was loaded and guest-services mode is on.
            // The operator stays on this page (navigateToBasketSearch: false), and the order reference
            // identifies which basket to free.
            if (_orderInfo is not null && _guestServicesMode is not null && _guestServicesMode.Enabled)
            {
                await _gsService.ReleaseBasket(navigateToBasketSearch: false, _orderInfo.OrderReference);
            }

            // Computed after the mode lookup, so a null mode (unknown) is treated like disabled
            // and the button is shown.
            _displayContinueShoppingButton = _guestServicesMode is null || !_guestServicesMode.Enabled;

            // Initialization of shared state is the last Client step, after the order and basket
            // work.
            await _evberelState.Initialize();
        }

        await base.OnInitializedAsync();
    }


    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Skips the first render, so the stored-value balance is refreshed on later renders only,
        // and only for an authenticated user in Client mode. This runs on every render after the
        // first, not once.
        if (!firstRender && _renderMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client && (await ExistingCascadedAuthenticationState)?.User?.Identity?.IsAuthenticated == true)
        {
            // Stores the result of GetStoredValueBalance in shared state so other components can
            // read the updated balance.
            await _evberelState.StoredValue.SetItemAsync(_guestStoredValueApi.GetStoredValueBalance());
        }

        // The base call runs whether or not the refresh above happened.
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Fetches the placed order, sends an add-payment-info analytics event if a payment type was
    /// stored, then always sends a purchase event. Any exception in these steps, including storage
    /// or analytics failures, is caught, sets _error and returns null even if the order itself
    /// loaded.
    /// </summary>
    private async Task<OrderConfirmationInfo?> GetOrderInfo()
    {
        try
        {
            // OrderId comes from the route; a HostException here carries the HTTP status used
            // below.
            var response = await _orderApi.GetPlacedOrder(OrderId!);

            // The stored value is read under the GA payment key; a missing entry yields null and
            // skips the payment-info event.
            var paymentType = await _localStorage.GetItemAsync<GAPaymentType>(GAHelper.GAPaymentKey);

            if (paymentType is not null)
            {
                // remove the payment value if it has successfully reached checkout success
                await _localStorage.RemoveItemAsync(GAHelper.GAPaymentKey);
                // The event is built from the fetched order, the bootstrap-derived analytics
                // settings and the stored amount and type.
                _googleAnalyticService.CreateEvent(new GAEventAddPaymentInfo(response, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem()),
                    paymentType.Amount, paymentType.Type));
            }

            // The purchase event is sent on every successful load, whether or not a payment type
            // was stored.
            _googleAnalyticService.CreateEvent(new GAEventPurchase(response, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem())));

            return response;
        }
        catch (HostException ex)
        {
            // Only Unauthorized gets the sign-in prompt; other status codes, such as 404 or 500,
            // get the generic message.
            if (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Setting this flag is what makes RenderError add the Sign In and Return to Store
                // buttons.
                _userRequiresLogin = true;
                _error = _localizer["There was an issue retrieving this order. Please sign in to continue."];
            }
            else
            {
                // Assigning the LocalizedString to a string uses its implicit conversion to the
                // translated text.
                _error = _localizer["There was an issue retrieving the order."];
            }

            return null;
        }
        catch
        {
            // Covers non-HTTP failures, such as errors from local storage or analytics, with the
            // same generic message.
            _error = _localizer["There was an issue retrieving the order."];
            return null;
        }
    }

    private async void RedirectToLogin()
    {
        var relativeUri = _navigationManager.ToBaseRelativePath(_navigationManager.Uri).ToLower();
        var redirectRoute = '/' + relativeUri;

        // The login helper receives the rooted route, which uses the leading slash added above.
        await _loginHelperService.RedirectToLogin(redirectRoute);
    }
}
