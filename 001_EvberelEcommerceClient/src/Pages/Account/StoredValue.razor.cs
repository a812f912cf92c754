/*
 * Backs an account page that lists the signed-in guest's stored value transactions ten at a time,
 * most recently modified first, and publishes the returned balance to shared state. Initialization
 * copies the stored value settings and top-up flag from bootstrap data, loads the guest profile,
 * subscribes to navigation changes and runs the first search. When bootstrap supplies null stored
 * value settings, the user is sent to the profile page instead. Later navigations rerun the
 * search, so paging is driven by the page query parameter, and Dispose removes the navigation
 * handler.
 */
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Primitives;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.SearchReaderPattern;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Account
{
    public partial class StoredValue : IDisposable
    {
        [Inject]
        private StoredValueService _storedValueService { get; set; }
        [Inject]
        private IBootstrapState _bootstrapState { get; set; }
        [Inject]
        private IRenderMode _renderMode { get; set; }
        [Inject]
        private UserService _userService { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        IStringLocalizer<StoredValue> _localizer { get; set; }
        [Inject]
        private IEvberelState _evberelState { get; set; }
        [Inject]
        private ICultureProvider _cultureProvider { get; set; }
        [Inject]
        private IGuestStoredValueApi _guestStoredValueApi { get; set; }

        private SearchResult<StoredValueResponse> _transactions { get; set; }
        private int _currentPage = 0;
        private SimpleGuestProfile _currentGuest { get; set; }
        private SimpleGuestProfile _custodianGuest { get; set; }
        /// <summary>
        /// Starts as an empty settings object, so when bootstrap data is missing the settings stay
        /// non-null and the page still searches.
        /// </summary>
        private StoredValueSettings _storedValueSettings { get; set; } = new StoredValueSettings();
        private ActivityMonitor _storedValueMonitor = new ActivityMonitor();
        private BootstrapInfo _bootstrapSettings { get; set; }
        private bool _enableStoredValueTopUp { get; set; }
        private bool _topUpExpanded;
        private decimal _topUpAmount;

        /// <summary>
        /// Falls back to the localized "Stored Value" label when the alias is null or empty.
        /// </summary>
        private string _storedValueName
        {
            get
            {
                if (string.IsNullOrEmpty(_storedValueSettings?.StoredValueAlias))
                    return _localizer["Stored Value"];

                return _storedValueSettings.StoredValueAlias;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            _bootstrapSettings = _bootstrapState.Bootstrap.GetItem();
            // Runs initialization through the same activity monitor that later searches use.
            await _storedValueMonitor.RunTask(Initialize());

            await base.OnInitializedAsync();
        }

        private async Task Initialize()
        {
            if (_bootstrapSettings != null)
            {
                // This can assign null, which triggers the redirect to the profile page below.
                _storedValueSettings = _bootstrapSettings.StoredValueSettings;
                _enableStoredValueTopUp = _bootstrapSettings.CentralizedSettings?.EnableStoredValueTopUp ?? false;
            }

            if (_storedValueSettings != null)
            {
                _custodianGuest = await _userService.UserProfile.LazyGet();

                // Subscribing before the first search means later page changes rerun the search
                // without reinitializing; Dispose must remove this handler.
                _navigationManager.LocationChanged += HandleLocationChanged;
                await Search();
            }
            else
            {
                _navigationManager.NavigateToProfile();
            }

            // Loaded after both branches, so it is set even when the page redirects.
            _currentGuest = await _userService.UserProfile.LazyGet();
        }

        private async void HandleLocationChanged(object sender, LocationChangedEventArgs e)
        {
            await _storedValueMonitor.RunTask(Search());
        }

        private async Task Search()
        {
            var url = new Uri(_navigationManager.Uri);
            var queryStrings = QueryHelpers.ParseQuery(url.Query);
            // The query value is one-based: page=3 gives _currentPage 2 and Skip 20, while page=0
            // or a negative number clamps to 0. A missing or non-numeric value keeps the previous
            // page.
            if (queryStrings.TryGetValue("page", out StringValues currentPage) && int.TryParse(currentPage, out int page))
                _currentPage = Math.Max(0, page - 1);

            SearchReaderRequest request = new SearchReaderRequest()
            {
                SearchPattern = "",
                Take = 10,
                Skip = _currentPage * 10,
                SortBy = "ModifiedAt desc"
            };

            try
            {
                var historyBalanceResult = await _guestStoredValueApi.GetStoredValueHistoryAndBalance(request);

                // Result holds only the requested page of history, and the balance goes into
                // shared state for other components that read StoredValue.
                _transactions = historyBalanceResult.Result;
                _evberelState.StoredValue.SetItem(historyBalanceResult.StoredValueBalance);
            }
            catch (UnauthorizedAccessException)
            {
                // Returning here skips StateHasChanged, so the previously shown transactions and
                // balance stay as they were.
                return;
            }

            // Needed because this also runs from the location-changed handler, which is not a
            // component event and does not trigger a render by itself.
            StateHasChanged();
        }

        private async Task NavigateToPayment()
        {
            // Delegates entirely to StoredValueService.
            await _storedValueService.NavigateToPayment();
        }
        public void Dispose()
        {
            _navigationManager.LocationChanged -= HandleLocationChanged;
        }
    }
}
