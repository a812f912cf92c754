/*
 * Lets a signed-in operator take over and edit a guest's cart. SetBasketEditingState stores the
 * order reference in session storage, asks the basket tracking API to start editing, joins the
 * real-time group for that order reference and broadcasts a connected message. ReleaseBasket and
 * GuestDisconnect end that editing: they call the API, broadcast a disconnected message and
 * navigate away, and ReleaseBasket also clears the stored order reference and guest name. A guest
 * services mode flag is kept in local storage and mirrored into app state, and the permission
 * checks read that flag together with the current user's permissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Evberel;
using Evberel.ApplicationModule.Shared.Security.GuestServices;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.MessagingService;
using Evberel.Ecommerce.ViewModel.Shared.State;

namespace Evberel.Ecommerce.Client.Services
{
    public class GuestServicesService
    {
        /// <summary>
        /// Session storage keys (guest name, order reference) hold editing state for the browser
        /// tab; the mode key is written to local storage instead.
        /// </summary>
        private const string CustomerNameStorageKey    = "gs-cust-name";
        private const string GsOrderRefSessionStoreKey = "gs-order-ref-id";
        private const string LocalStorageKeyGsMode     = "GuestServicesMode";

        private readonly NavigationManager        _navigationManager;
        private readonly Evberel.Components.Shared.IEvberelBannerService _bannerService;
        private readonly CookieStorageService     _cookieStorageService;
        private readonly ISessionStorageService   _sessionStorageService;
        private readonly ILocalStorageService     _localStorageService;
        private readonly IStringLocalizer<GuestServicesService> _stringLocalizer;
        private readonly TraderX.Core.Shared.Client.StateManagement.IAuthState _authState;
        private readonly IGuestServicesBasketTrackingApi _gsEditBasketApi;
        private readonly Evberel.Components.Client.Services.RealTimeNotificationService _realtimeNotificationService;
        private readonly CartService              _cartService;
        private readonly IEvberelState            _evberelState;
        private readonly IGuestServicesApi _guestServicesApi;
        private readonly IJSRuntime               _jsRunTime;

        /// <summary>
        /// Cached basket id, filled from the cookie by GetBasketEditingState and cleared by
        /// ReleaseBasket.
        /// </summary>
        public string EditingBasketId { get; set; }
        private string _guestName { get; set; }

        public GuestServicesService(
              NavigationManager navigationManager
            , Evberel.Components.Shared.IEvberelBannerService bannerService
            , CookieStorageService cookieStorageService
            , ISessionStorageService sessionStorageService
            , ILocalStorageService localStorageService
            , IStringLocalizer<GuestServicesService> stringLocalizer
            , TraderX.Core.Shared.Client.StateManagement.IAuthState authState
            , IGuestServicesBasketTrackingApi gsEditBasketApi
            , Evberel.Components.Client.Services.RealTimeNotificationService realtimeNotificationService
            , CartService cartService
            , IEvberelState evberelState
            , IGuestServicesApi guestServicesApi
            , IJSRuntime jsRunTime
        )
        {
            _navigationManager              = navigationManager;
            _bannerService                  = bannerService;
            _cookieStorageService           = cookieStorageService;
            _sessionStorageService          = sessionStorageService;
            _localStorageService            = localStorageService;
            _stringLocalizer                = stringLocalizer;
            _authState                      = authState;
            _gsEditBasketApi                = gsEditBasketApi;
            _realtimeNotificationService    = realtimeNotificationService;
            _cartService                    = cartService;
            _evberelState                   = evberelState;
            _guestServicesApi = guestServicesApi;
            _jsRunTime = jsRunTime;
        }

        /// <summary>
        /// Resolves the order reference, releases the edit on the API, broadcasts the release to
        /// the guest's group, optionally returns to the cart search, and then clears the stored
        /// guest name and order reference.
        /// </summary>
        public async Task ReleaseBasket(bool navigateToBasketSearch = true, string orderReference = null)
        {
            string currentOrderReference;

            if (orderReference == null)
            {
                var basket = await _cartService.GetCart();
                var gsOrderRef = await GetOrderRef();

                // The session-stored reference wins over the basket's own; e.g. a stored "A1" is
                // used even when the basket reports "B2", and the basket's value is used only when
                // nothing is stored.
                currentOrderReference = !string.IsNullOrEmpty(gsOrderRef) ? gsOrderRef : basket.BasketInfo.OrderReference;
            }
            else
            {
                currentOrderReference = orderReference;
            }

            await _gsEditBasketApi.ReleaseEditGuestBasket();

            if (navigateToBasketSearch)
                _bannerService.Open(_stringLocalizer["Released Cart"]);

            // Stay on the checkout confirmation page, otherwise send the guest to the homepage cart
            var currentUrl   = _navigationManager.Uri;
            // Cuts the route template at "{" and trims the slash, so "/Checkout/Confirmation/{0}"
            // becomes "/Checkout/Confirmation".
            var paymentRoute = "/Checkout/Confirmation/{0}".Substring(0, "/Checkout/Confirmation/{0}".IndexOf("{", StringComparison.Ordinal)).TrimEnd('/');

            // Substring match, so a URL such as ".../Checkout/Confirmation/123" counts as the
            // payment screen whatever the id.
            bool onPaymentScreen               = currentUrl.Contains(paymentRoute);

            await _realtimeNotificationService.SendRequest(new GuestServicesMessageRequest
            {
                OrderReference                      = currentOrderReference,
                IsConnected                         = false,
                ClientManualDisconnect              = false,
                GuestServicesReleasedBasket         = true,
                RedirectTo                          = onPaymentScreen ? currentUrl : "/" + "?cart=true"
            });

            // The second argument forces a full page load of the cart search page.
            if (navigateToBasketSearch)
                _navigationManager.NavigateTo("/guestservices/carts", true);

            EditingBasketId = null;

            await _sessionStorageService.RemoveItemAsync(CustomerNameStorageKey);
            _guestName = null;

            await RemoveOrderRef();
        }

        /// <summary>
        /// Ends the operator's connection to a guest cart without clearing the stored order
        /// reference, then force-reloads the homepage with the cart open.
        /// </summary>
        public async Task GuestDisconnect(string orderRef, string message)
        {
            await _gsEditBasketApi.GuestDisconnect();
            
            await _realtimeNotificationService.SendRequest(new GuestServicesMessageRequest
            {
                OrderReference                      = orderRef,
                ClientManualDisconnect              = true,
                IsConnected                         = false,
                Message                             = message
            });

            _navigationManager.NavigateTo("/" + "?cart=true", true);
        }

        public async Task<OperatorResponse> GetActiveOperator(string orderReference)
            => await _gsEditBasketApi.GetActiveOperatorByOrderReference(orderReference);

        /// <summary>
        /// Reads synchronously from the cookie and caches the value in EditingBasketId before
        /// returning it.
        /// </summary>
        public async Task<string> GetBasketEditingState()
        {
            EditingBasketId = _cookieStorageService.GetBasketEditingState();

            return EditingBasketId;
        }

        public async Task<bool> CanSetLeadGuest()
        {
            var response = await _gsEditBasketApi.CanSetLeadGuest();
            return response.Result;
        }

        public async Task<string> GetGuestName()
        {
            var guestName = await _sessionStorageService.GetItemAsync<string>(CustomerNameStorageKey);
            _guestName = guestName;
            return _guestName;
        }

        /// <summary>
        /// The order reference is stored before the API call, so GetOrderRef returns it even when
        /// the call below reports failure.
        /// </summary>
        public async Task SetBasketEditingState(string orderRef, string basketId, string guestName, bool openInNewTab)
        {
            await SetOrderRefState(orderRef);

            var response = await _gsEditBasketApi.InitiateEditGuestBasket(basketId);

            // A failed response stops here; its first error, if any, is shown in a banner.
            if (!response.Success)
            {
                if (response.Errors.Any())
                    _bannerService.Open(new Evberel.Components.Client.BannerRequest(response.Errors.FirstOrDefault()));
                return;
            }

            // JoinGroup opens the real-time connection if needed, so the connected message sent
            // below reaches the group.
            await JoinGroup(orderRef);

            await _sessionStorageService.SetItemAsync<string>(CustomerNameStorageKey, guestName);
            _guestName = guestName;
          
            var firstName = "";
            // The null-conditional covers a missing auth item; e.g. a display name of "Ann Lee
            // Smith" splits once at the first space and gives "Ann".
            var displayName = _authState.Auth.GetItem()?.DisplayName;
            if(!string.IsNullOrEmpty(displayName))
            {
               firstName = displayName.Split(' ', 2)[0];
            }
            else
            {
              firstName = string.Empty;
            }
            
            await _realtimeNotificationService.SendRequest(new GuestServicesMessageRequest
            {
                OrderReference                      = orderRef,
                IsConnected                         = true,
                ClientManualDisconnect              = false,
                Message                             = "",
                Operator                            = firstName
            });

            // Fetches the cart before navigating; the result is not used here.
            await _cartService.GetCart();

            // Calls a JavaScript function named "openInNewTab" that the page must define.
            if (openInNewTab)
                await _jsRunTime.InvokeVoidAsync("openInNewTab", "/");
            else
                _navigationManager.NavigateTo("/", replace: false);
          
             _bannerService.Open(new Evberel.Components.Client.BannerRequest("Editing Guest's Cart", Evberel.Components.Client.BannerVariant.Success));
        }

        public async Task<bool> CanCheckout()
            => (_authState?.Auth.GetItem()).HasPermission(Baskets.Finalize);

        public async Task<bool> CanAnswerGuestQuestions()
        {
            var authState  = _authState?.Auth.GetItem();
            var hasPermission = authState.HasPermission(AnswerBasketQuestions.AnswerBasketQuestion);
            var gsMode = await GetGuestServiceModeState();

            // && binds tighter than ||, so this is true when a stored mode is enabled and the user
            // has the permission, or when no mode is stored; a stored mode with Enabled false
            // gives false.
            return gsMode is { Enabled: true } && hasPermission || gsMode is null;
        }
      
        public async Task<bool> CanTakeBasketPayment()
        {
            var authState  = _authState?.Auth.GetItem();
            // With no auth item the method returns true without reading the mode.
            if (authState is not null)
            {
                var hasPermission = authState.HasPermission(TakeBasketPayment.TakeBasketPayments) == true;
                var gsMode = await GetGuestServiceModeState();

                return gsMode is { Enabled: true } && hasPermission || gsMode is null;
            }
            else
                return true;
        }

        public async Task<GuestServicesMode> GetGuestServiceModeState()
            => await _localStorageService.GetItemAsync<GuestServicesMode>(LocalStorageKeyGsMode);


        public async Task LeaveSession(string orderRef)
        {
            await _realtimeNotificationService.LeaveGroup(orderRef);
        }

        /// <summary>
        /// Connects first only when the real-time service reports it is not connected.
        /// </summary>
        public async Task JoinGroup(string basketRef)
        {
            if (!_realtimeNotificationService.IsConnected)
                await _realtimeNotificationService.Connect();

            await _realtimeNotificationService.JoinGroup(basketRef);
        }

        /// <summary>
        /// Rejoins the stored order reference's group without connecting first, and does nothing
        /// when no reference is stored.
        /// </summary>
        public async Task RejoinSession()
        {
            var gsOrderRef = await GetOrderRef();

            if (!string.IsNullOrEmpty(gsOrderRef))
                await _realtimeNotificationService.JoinGroup(gsOrderRef);
        }

        public async Task RemoveOrderRef()
        {
            await _sessionStorageService.RemoveItemAsync(GsOrderRefSessionStoreKey);
        }

        public async Task SetOrderRefState(string orderRef)
        {
            await _sessionStorageService.SetItemAsync(GsOrderRefSessionStoreKey, orderRef);
        }

        public async Task<string> GetOrderRef()
        {
            var orderRef = await _sessionStorageService.GetItemAsync<string>(GsOrderRefSessionStoreKey);

            return orderRef;
        }

        public async Task RemoveOperator(string operatorUserId, string orderRef, string operatorName)
        {
            await _realtimeNotificationService.OperatorSessionHandoverRequest(new OperatorSessionHandover
            {
                OrderReference                              = orderRef,
                OperatorIdToRemove                          = operatorUserId,
                OperatorName                                = operatorName
            });
        }

        /// <summary>
        /// Stamps the mode with the current user's id, then writes it both to local storage (read
        /// by GetGuestServiceModeState) and to the shared app state.
        /// </summary>
        public async Task<GuestServicesMode> EnableGuestServicesMode()
        {
            var gsMode = new GuestServicesMode
            {
                Enabled = true,
                UUID    = _authState.Auth.GetItem().UserId
            };

            await _localStorageService.SetItemAsync<GuestServicesMode>(LocalStorageKeyGsMode, gsMode);
            _evberelState.GuestServicesMode.SetItem(gsMode);

            return gsMode;
        }

        public async Task DisableGuestServicesMode()
        {
            await _localStorageService.RemoveItemAsync(LocalStorageKeyGsMode);

            _evberelState.GuestServicesMode.SetItem(null);
        }

        /// <summary>
        /// Does nothing without the Baskets.Finalize permission; otherwise it stores the returned
        /// basket info and reloads the current URL, replacing its history entry.
        /// </summary>
        public async Task SetBasketLeadGuest(int leadGuestId)
        {
            if (_authState.Auth.GetItem().HasPermission(Baskets.Finalize))
            {
                var basketInfo = await _guestServicesApi.SetBasketLeadGuest(leadGuestId);
                _evberelState.Basket.SetItem(basketInfo);
                _navigationManager.NavigateTo(_navigationManager.Uri, true, true);
            }
        }

        public async Task<IEnumerable<PaymentInfo>> ListCurrentGuestBasketPayments()
        {
            return await _guestServicesApi.ListCurrentGuestBasketPayments();
        }
    }
}
