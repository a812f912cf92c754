/*
 * Shows a confirmation page after a payment, for either a stored-value top-up order (when the
 * route carries an order id) or a card change on installments (when it does not).
 * OnInitializedAsync runs InitializePage through an ActivityMonitor. ActivityStatusView renders
 * ghost tiles while that task runs and calls RenderLoaded once it finishes. InitializePage loads
 * the user profile and, when the JS runtime is in-process, fetches the order through GetOrderInfo.
 * GetOrderInfo records failures in _error and _userRequiresLogin, and RenderLoaded reads these
 * fields to choose between the error, card-changed, top-up and ghost-tile views.
 */
using System;
using System.Threading.Tasks;
using TraderX.Core.Essentials.Client;
using TraderX.Core.Essentials.Client.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TraderX.Core.Shared.Client.StateManagement;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.Client.Shared.Components;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.SEOModule.Shared.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Exceptions;
using Blazored.SessionStorage;
using Microsoft.JSInterop;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using BlazorPro.BlazorSize;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using System.Net.Http;
using System.Net;
using Blazored.LocalStorage;
using Evberel.Ecommerce.Client.Services;
using TraderX.Core.Essentials.Shared.Services;
using Evberel.Ecommerce.Client.State.Services;

namespace Evberel.Ecommerce.Client.Pages.Account.Payment
{
    /// <summary>
    /// Two routes map to this page; with the first one OrderId stays null, and that selects the
    /// card-changed view and the payment-plans links.
    /// </summary>
    [Layout(typeof(CheckoutLayout))]
    [Route("/account/confirmation")]
    [Route("/account/confirmation/{OrderId}")]
    [SEOHint(RendererScope.AccountConfirmation)]
    public class AccountConfirmation : ComponentBase
    {
        [Inject] private StoredValueService _storedValueService { get; set; }
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private ISessionStorageService _sessionStorage { get; set; }
        [Inject] private IEvberelSlideOutService _slideOutService { get; set; }
        [Inject] private ILoginHelperService _loginHelperService { get; set; }
        [Inject] IBootstrapState _bootstrapState { get; set; }
        [Inject] ILocalStorageService _localStorage { get; set; }
        [Inject] IGoogleAnalyticService _googleAnalyticService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IOrderApi _orderApi { get; set; }
        [Inject] private UserService _userService { get; set; }
        [Inject] private IEvberelState _evberelState { get; set; }
        [Inject] ICultureProvider _cultureProvider { get; set; }
        [Inject] private IStringLocalizer<AccountConfirmation> _localizer { get; set; }

        /// <summary>
        /// Filled only by the second route; every view and link choice below tests this for null or
        /// whitespace.
        /// </summary>
        [Parameter] public string OrderId { get; set; }

        /// <summary>
        /// May be null when no authentication state is cascaded; InitializePage checks for that
        /// before awaiting it.
        /// </summary>
        [CascadingParameter] Task<AuthenticationState> ExistingCascadedAuthenticationState { get; set; }

        /// <summary>
        /// False until _orderInfo is loaded, and it stays false when the fetch failed or no OrderId
        /// was given, so the non-friends branches apply then.
        /// </summary>
        private bool _isFriendsAndFamilyStoredValueTopUp => _orderInfo != null
            && _orderInfo.IsStoredValueTopUp
            && _orderInfo.IsFriendsAndFamilyStoredValueTopUp;

        /// <summary>
        /// Example: OrderId "123" with a plain top-up gives "/account/payments/storedvalue", with a
        /// friends-and-family top-up gives "/account/friends", and no OrderId gives
        /// "/account/payments/paymentplans".
        /// </summary>
        private string _returnToProfileLink
        {
            get
            {
                if (OrderId != null)
                {
                    if (!_isFriendsAndFamilyStoredValueTopUp) return "/account/payments/storedvalue";
                    else return "/account/friends";
                }
                else
                {
                    return "/account/payments/paymentplans";
                }
            }
        }

        /// <summary>
        /// Uses the same branches as _returnToProfileLink so the button label matches its target;
        /// the last branch relies on LocalizedString converting implicitly to string.
        /// </summary>
        private string _returnToProfileText
        {

            get
            {
                if (OrderId != null)
                {
                    if (!_isFriendsAndFamilyStoredValueTopUp) return _localizer["Return To Payments"].Value;
                    else return _localizer["Return To Friends and Family"].Value;
                }
                else
                {
                    return _localizer["Return To Payment Plans"];
                }
            }
        }

        /// <summary>
        /// Tracks the state of the InitializePage task and is handed to ActivityStatusView, which
        /// picks the fragment to show from it.
        /// </summary>
        private ActivityMonitor _pageMonitor = new ActivityMonitor();
        /// <summary>
        /// Null when there is no OrderId, before loading finishes, or after GetOrderInfo fails.
        /// </summary>
        private OrderConfirmationInfo _orderInfo;
        /// <summary>
        /// Starts as an empty profile so RenderTopUp can read ContactEmail for users who are not
        /// signed in; it is replaced only for authenticated users.
        /// </summary>
        private SimpleGuestProfile _guestProfile = new SimpleGuestProfile();
        /// <summary>
        /// Any non-empty value makes RenderLoaded show RenderError ahead of every other view.
        /// </summary>
        private string _error = null;
        /// <summary>
        /// Set only when the order fetch fails with Unauthorized; it adds the sign-in and store
        /// buttons to the error view.
        /// </summary>
        private bool _userRequiresLogin = false;

        /// <summary>
        /// Builds the page by hand with constant sequence numbers, so Blazor's diff can match
        /// frames across re-renders; numbers inside child fragments continue the same numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SEORenderer>(0);
            builder.AddAttribute(1, "Scope", RendererScope.AccountConfirmation);
            builder.CloseComponent();

            builder.OpenComponent<EvberelTitle>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title => title.AddContent(5, _localizer["Order Confirmation"].Value)));
            builder.CloseComponent();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "w-100 d-flex justify-content-center account-confirmation__container");
            builder.OpenComponent<ActivityStatusView>(10);
            builder.AddAttribute(11, "Monitor", (IStateMonitor)_pageMonitor);
            // Initializing and Loading both show the same placeholder tiles, so the layout does
            // not shift between the two states.
            builder.AddAttribute(12, "Initializing", (RenderFragment)(content => RenderGhostTiles(content, 13)));
            builder.AddAttribute(15, "Loading", (RenderFragment)(content => RenderGhostTiles(content, 16)));
            builder.AddAttribute(18, "Loaded", (RenderFragment)RenderLoaded);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses both sequence and sequence + 1, so callers pass numbers with a gap: 13, 16, 128 and
        /// 130.
        /// </summary>
        private void RenderGhostTiles(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<AccountCheckoutGhostTiles>(sequence);
            builder.AddAttribute(sequence + 1, "Checkout", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Without an in-process runtime InitializePage skipped all loading, so placeholders stay
        /// up instead of an empty or wrong view.
        /// </summary>
        private void RenderLoaded(RenderTreeBuilder builder)
        {
            if (!(_jsRuntime is IJSInProcessRuntime))
            {
                RenderGhostTiles(builder, 130);
                return;
            }

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "bg-white p-5 my-5");
            // Order of checks: error first, then no OrderId means a card change, then a top-up
            // order; any other loaded order shows placeholders.
            if (!string.IsNullOrEmpty(_error))
                RenderError(builder);
            else if (string.IsNullOrWhiteSpace(OrderId))
                RenderCardChanged(builder);
            else if (_orderInfo?.IsStoredValueTopUp ?? false)
                RenderTopUp(builder);
            else
                RenderGhostTiles(builder, 128);
            builder.CloseElement();
        }

        private void RenderError(RenderTreeBuilder builder)
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "d-flex flex-column align-items-center gap-2");
            builder.AddMarkupContent(25, "<img class=\"p-4 w-50 align-self-center justify-content-center error-message-image\" src=\"images/empty/undraw_void_3ggu.svg\">");

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "evberel-text--error text-center mb-2");
            builder.OpenComponent<global::Evberel.Components.Client.Text>(29);
            builder.AddAttribute(30, "DisableMargin", true);
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(text => text.AddContent(32, _error)));
            builder.CloseComponent();
            builder.CloseElement();

            // Only an Unauthorized fetch adds these buttons; other errors show the message alone.
            if (_userRequiresLogin)
            {
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "d-flex flex-column flex-md-row gap-2 ");

                builder.OpenComponent<global::Evberel.Components.Client.Button>(36);
                // RedirectToLogin returns void, so the callback wraps a plain delegate and the
                // click does not wait for the redirect.
                builder.AddAttribute<MouseEventArgs>(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RedirectToLogin));
                builder.AddAttribute(38, "ChildContent", (RenderFragment)(text => text.AddContent(39, _localizer["Sign In"].Value)));
                builder.CloseComponent();

                builder.OpenComponent<global::Evberel.Components.Client.Button>(41);
                builder.AddAttribute(42, "Variant", Variant.Secondary);
                builder.AddAttribute(43, "Href", "/");
                builder.AddAttribute(44, "ChildContent", (RenderFragment)(text => text.AddContent(45, _localizer["Return to Store"].Value)));
                builder.CloseComponent();

                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Reached only when OrderId is blank, so the return button resolves to the payment-plans
        /// link and label.
        /// </summary>
        private void RenderCardChanged(RenderTreeBuilder builder)
        {
            builder.OpenElement(46, "div");

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "mb-3");

            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "text-center");
            builder.OpenComponent<global::Evberel.Components.Client.Text>(54);
            builder.AddAttribute(55, "Typography", Typography.H3);
            builder.AddAttribute(56, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(57, "span");
                header.AddAttribute(58, "class", "confirmation__header--spacing");
                header.AddContent(60, _localizer["Changed Card for Selected Installments."].Value);
                header.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(61, "<hr>");

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "d-flex gap-2 flex-column text-center");
            builder.OpenComponent<global::Evberel.Components.Client.Text>(65);
            builder.AddAttribute(66, "Class", "mt-2");
            builder.AddAttribute(67, "Typography", Typography.Body2);
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(text => text.AddContent(69, _localizer["You have successfully updated the credit card for the selected installments"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "d-flex justify-content-center gap-2 pt-2");

            builder.OpenComponent<global::Evberel.Components.Client.Button>(74);
            builder.AddAttribute(75, "Variant", Variant.Secondary);
            builder.AddAttribute(76, "CssClass", "py-1");
            builder.AddAttribute(77, "Href", "/");
            builder.AddAttribute(78, "ChildContent", (RenderFragment)(text => text.AddContent(79, _localizer["Go To Store"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<global::Evberel.Components.Client.Button>(81);
            builder.AddAttribute(82, "CssClass", "py-1");
            builder.AddAttribute(83, "Href", _returnToProfileLink);
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(text => text.AddContent(85, _returnToProfileText)));
            builder.CloseComponent();

            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Reads _orderInfo.SubTotal without a null check; RenderLoaded calls this only when
        /// _orderInfo is non-null and IsStoredValueTopUp is set.
        /// </summary>
        private void RenderTopUp(RenderTreeBuilder builder)
        {
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "mb-3");

            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "text-center");
            builder.OpenComponent<global::Evberel.Components.Client.Text>(92);
            builder.AddAttribute(93, "Typography", Typography.H3);
            builder.AddAttribute(94, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(95, "span");
                header.AddAttribute(96, "class", "confirmation__header--spacing");
                // The culture provider formats the subtotal as currency, and the result fills the
                // {0} slot of the localized header.
                header.AddContent(98, _localizer["Your top-up was successful for {0}", _cultureProvider.FormatCurrency(_orderInfo.SubTotal)].Value);
                header.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(99, "<hr>");

            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "d-flex gap-2 flex-column text-center");

            builder.OpenComponent<global::Evberel.Components.Client.Text>(103);
            builder.AddAttribute(104, "Class", "mt-2");
            builder.AddAttribute(105, "Typography", Typography.Body2);
            // For users who are not signed in this shows the ContactEmail of the default empty
            // profile.
            builder.AddAttribute(106, "ChildContent", (RenderFragment)(text => text.AddContent(107, _localizer["A receipt has been emailed to {0}", _guestProfile.ContactEmail].Value)));
            builder.CloseComponent();

            builder.OpenComponent<global::Evberel.Components.Client.Text>(109);
            builder.AddAttribute(110, "Typography", Typography.Caption);
            builder.AddAttribute(111, "ChildContent", (RenderFragment)(text => text.AddContent(112, _localizer["Please note that it may take a moment for your balance to update."].Value)));
            builder.CloseComponent();

            builder.CloseElement();

            builder.CloseElement();

            // Shares the button row of RenderCardChanged; here the return target depends on the
            // friends-and-family flag of the loaded order.
            builder.OpenElement(113, "div");
            builder.AddAttribute(114, "class", "d-flex justify-content-center gap-2 pt-2");

            builder.OpenComponent<global::Evberel.Components.Client.Button>(116);
            builder.AddAttribute(117, "Variant", Variant.Secondary);
            builder.AddAttribute(118, "CssClass", "py-1");
            builder.AddAttribute(119, "Href", "/");
            builder.AddAttribute(120, "ChildContent", (RenderFragment)(text => text.AddContent(121, _localizer["Go To Store"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<global::Evberel.Components.Client.Button>(123);
            builder.AddAttribute(124, "CssClass", "py-1");
            builder.AddAttribute(125, "Href", _returnToProfileLink);
            builder.AddAttribute(126, "ChildContent", (RenderFragment)(text => text.AddContent(127, _returnToProfileText)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Awaiting RunTask lets the monitor move from Loading to Loaded only after InitializePage
        /// finishes or fails.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            await _pageMonitor.RunTask(InitializePage());
            await base.OnInitializedAsync();
        }

        private async Task InitializePage()
        {
            // A null cascaded task yields a null user; otherwise the task is awaited and its
            // principal taken.
            var user = ExistingCascadedAuthenticationState == null ? null : (await ExistingCascadedAuthenticationState)?.User;
            // Comparing with true treats a null user or identity as not authenticated.
            if (user?.Identity?.IsAuthenticated == true)
            {
                _guestProfile = await _userService.UserProfile.LazyGet();
            }
            // Session storage, the order fetch, the slide-out and state calls all run only with an
            // in-process runtime; otherwise _orderInfo stays null and RenderLoaded keeps the
            // placeholders.
            if (_jsRuntime is IJSInProcessRuntime)
            {
                // Both session keys are removed before the order fetch, so they are cleared even
                // when the fetch later fails.
                await _sessionStorage.RemoveItemAsync("storedvalue");
                await _sessionStorage.RemoveItemAsync("cardchange");
                // Without an OrderId no fetch happens; the card-changed view needs no order data.
                if (!string.IsNullOrWhiteSpace(OrderId))
                    _orderInfo = await GetOrderInfo();
                //Ensure the basket slide out is closed on the confirmation page.
                _slideOutService.ForceClose(new SlideOutCloseRequest(request => request.Component == typeof(BasketSlideout)));
                // Runs after the order fetch and slide-out close, whether or not the fetch set
                // _error.
                await _evberelState.Initialize();
                await _storedValueService.ClearInProgressOrderId();
            }
        }

        /// <summary>
        /// Fetches the placed order and reports it to analytics; any failure is turned into _error
        /// text and a null return instead of an exception.
        /// </summary>
        private async Task<OrderConfirmationInfo> GetOrderInfo()
        {
            try
            {
                var response = await _orderApi.GetPlacedOrder(OrderId);

                // A stored payment entry turns into an add-payment-info event; the entry is
                // removed first, so a reload finds nothing and skips that event.
                var eventPaymentModel = await _localStorage.GetItemAsync<GAPaymentType>(GAHelper.GAPaymentKey);
                if (eventPaymentModel != null)
                {
                    await _localStorage.RemoveItemAsync(GAHelper.GAPaymentKey);
                    _googleAnalyticService.CreateEvent(new GAEventAddPaymentInfo(
                        response,
                        GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem()),
                        eventPaymentModel.Amount,
                        eventPaymentModel.Type));
                }

                // The purchase event is created on every successful fetch, including reloads of
                // the same order id.
                _googleAnalyticService.CreateEvent(new GAEventPurchase(response, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem())));

                return response;
            }
            catch (HostException e)
            {
                // Unauthorized alone leads to the sign-in prompt; every other host status gets the
                // generic message.
                if (e.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _userRequiresLogin = true;
                    _error = _localizer["There was an issue retrieving this order. Please sign in to continue."];
                }
                else
                {
                    _error = _localizer["There was an issue retrieving the order."];
                }
                return null;
            }
            catch
            {
                _error = _localizer["There was an issue retrieving the order."];
                return null;
            }
        }

        /// <summary>
        /// Example: a current address ending in "account/confirmation/AB12" gives
        /// "/account/confirmation/ab12", lowercased in full, which becomes the return path handed
        /// to the login helper.
        /// </summary>
        private async void RedirectToLogin()
        {
            var relativeUri = _navigationManager.ToBaseRelativePath(_navigationManager.Uri);
            var redirectUri = $"/{relativeUri}".ToLower();
            await _loginHelperService.RedirectToLogin(redirectUri);
        }
    }
}
