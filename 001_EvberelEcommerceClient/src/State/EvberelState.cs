/*
 * Keeps per-guest storefront state (profile, stored value balance, basket, related profiles,
 * product paging and services mode) as State slots and fills them from the guest profile, basket
 * and stored value APIs. Initialize seeds product paging, restores the services mode from local
 * storage and then fetches the basket. In client render mode it listens for auth token changes: a
 * new non-blank token reloads the authenticated profile, and a blank one clears guest data.
 * Dispose removes that listener under the same render-mode check.
 */
using Blazored.LocalStorage;

using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Enums;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.State.Models;

using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.Shared.Serialization;

namespace Evberel.Ecommerce.Client.State
{
    public class EvberelState : StateContext, IEvberelState, IDisposable
    {
        private readonly IGuestProfileApi        _guestProfileApi;
        private readonly TraderX.Core.Shared.Client.StateManagement.IAuthState             _authState;
        private readonly IBasketApi              _basketApi;
        private readonly IRenderMode             _renderMode;
        private readonly IGuestStoredValueApi    _guestStoredValueApi;
        private readonly ICookieStorage          _cookieStorage;
        private readonly ILocalStorageService    _localStorageService;
        /// <summary>
        /// Last token seen by OnAuthStateChange; starting empty means an empty-string token is
        /// skipped and the first real token triggers a profile load.
        /// </summary>
        private          string                  _previousAuthToken = "";

        public State<bool>?                               IsGuestValidState             { get; set; } = new State<bool>();
        public State<SimpleGuestProfile?>                 AuthenticatedUserProfile      { get; set; } = new State<SimpleGuestProfile?>();
        public State<decimal>                             StoredValue                   { get; set; } = new State<decimal>();
        public State<BasketInfo?>                         Basket                        { get; set; } = new State<BasketInfo?>();
        public State<List<SimpleGuestProfile>>            RelatedProfiles               { get; set; } = new State<List<SimpleGuestProfile>>();
        public State<GuestProductsState?>                 GuestProducts                 { get; set; } = new State<GuestProductsState?>();
        public State<bool>                                AnonymousGuestPurchase        { get; set; } = new State<bool>();
        public State<bool>                                FailedToLoadBasket            { get; set; } = new State<bool>();
        public State<GuestServicesMode>                   GuestServicesMode             { get; set; } = new State<GuestServicesMode>();
        public State<ProductHandlerStateModel?>           ProductHandlerState           { get; set; } = new State<ProductHandlerStateModel?>();

        public EvberelState(IGuestProfileApi guestProfileApi,
                            TraderX.Core.Shared.Client.StateManagement.IAuthState authState,
                            IBasketApi basketApi,
                            IRenderMode renderMode,
                            IGuestStoredValueApi guestStoredValueApi,
                            ISyncLocalStorageService localStorage,
                            ICookieStorage cookieStorage,
                            ILocalStorageService localStorageService) : base(localStorage, cookieStorage)
        {
            _guestProfileApi      = guestProfileApi;
            _authState            = authState;
            _basketApi            = basketApi;
            _renderMode           = renderMode;
            _guestStoredValueApi  = guestStoredValueApi;
            _cookieStorage        = cookieStorage;
            _localStorageService  = localStorageService;

            // Subscribes only in client mode; Dispose unsubscribes under the same check, so each
            // subscription is paired with its removal.
            if (_renderMode.RenderMode == RenderMode.Client)
            {
                _authState.Token.Changed += OnAuthStateChange;
            }

            // Among these slots, only the anonymous purchase flag is marked to persist.
            AnonymousGuestPurchase.Persist(true);
        }
        
        /// <summary>
        /// Runs in order: product paging is set synchronously, then services mode and then the
        /// basket, each awaited before the next. The authenticated profile is not loaded here.
        /// </summary>
        public async Task Initialize()
        {
            InitializeGuestProducts();
            await InitializeGuestServiceMode();
            await GetBasket();
        }

        public async Task InitializeAuthenticationState()
        {
            // The null-conditional chain means a missing auth state, missing token slot or blank
            // token skips the profile request.
            if (!string.IsNullOrWhiteSpace(_authState?.Token?.GetItem()))
            {
                await GetAuthenticatedUserProfile();
            }
        }

        public async Task InitializeGuestServiceMode()
        {
            // Reads the mode saved under "GuestServicesMode" and wraps it in a completed task
            // because SetItemAsync takes a task.
            var guestServicesMode = await _localStorageService.GetItemAsync<GuestServicesMode>("GuestServicesMode");

            await GuestServicesMode.SetItemAsync(Task.FromResult<GuestServicesMode>(guestServicesMode));
        }

        public async Task GetAuthenticatedUserProfile()
        {
            // Passes the API call's task directly rather than its awaited result.
            await AuthenticatedUserProfile.SetItemAsync(_guestProfileApi.GetAuthenticatedUserProfile());
        }

        public async Task GetBasket()
        {
            var basketResult = await _basketApi.Get();

            // On failure the previous Basket value is left as it was and only FailedToLoadBasket
            // is raised; on success the result is stored first and the flag is then cleared.
            if (basketResult.Success)
            {
                await Basket.SetItemAsync(Task.FromResult<BasketInfo?>(basketResult.Result));
                await FailedToLoadBasket.SetItemAsync(Task.FromResult<bool>(false));
            }
            else
            {
                await FailedToLoadBasket.SetItemAsync(Task.FromResult<bool>(true));
            }
        }

        public async Task GetStoredValueBalance()
        {
            await StoredValue.SetItemAsync(_guestStoredValueApi.GetStoredValueBalance());
        }

        public void InitializeGuestProducts()
        {
            // Returns paging to page 0 with the All filter; both Initialize and Reset use this.
            GuestProducts.SetItem(new GuestProductsState()
            {
                CurrentPage   = 0,
                CurrentFilter = GuestProductFilter.All
            });
        }

        public void Reset()
        {
            // Clears guest-specific data; the null-forgiving operator only silences nullable
            // warnings. RelatedProfiles, GuestServicesMode and the boolean flags are left
            // untouched.
            Basket.SetItem(null!);
            StoredValue.SetItem(decimal.Zero);
            AuthenticatedUserProfile.SetItem(null!);
            InitializeGuestProducts();
            // Also removes the IsUpsellPresent cookie.
            _cookieStorage.RemoveItem("IsUpsellPresent");
        }

        /// <summary>
        /// Declared async void because it is an event handler, so the code raising Changed does not
        /// wait for the profile load to finish.
        /// </summary>
        private async void OnAuthStateChange()
        {
            var authToken = _authState.Token.GetItem();

            // Repeated Changed events with an unchanged token do nothing. Example: "" to "abc"
            // loads the profile, "abc" to "abc" is skipped, and "abc" to "" resets.
            if (authToken != _previousAuthToken)
            {
                _previousAuthToken = authToken;
                if (!string.IsNullOrWhiteSpace(authToken))
                {
                    await InitializeAuthenticationState();
                }
                else
                {
                    // Stores empty so that a later empty-string token matches and is skipped,
                    // while a later null or whitespace token still differs and resets again.
                    _previousAuthToken = string.Empty;
                    Reset();
                }
            }
        }

        public void Dispose()
        {
            if (_renderMode.RenderMode == RenderMode.Client)
            {
                _authState.Token.Changed -= OnAuthStateChange;
            }
        }
    }
}
