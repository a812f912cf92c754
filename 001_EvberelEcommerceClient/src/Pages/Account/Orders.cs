/*
 * Loads one page of the signed-in user's past orders on /account/overview and
 * /account/overview/orders. With an in-process JS runtime it subscribes to
 * NavigationManager.LocationChanged and also runs the handler once directly. As a result, the
 * first load and every later navigation read the page query value, request ten orders at the
 * matching offset through IAccountOrderApi, store the result in _orders and re-render. On any
 * other runtime it only marks _pastOrdersMonitor as loading and issues no search. Dispose detaches
 * the navigation handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.Client.Shared.Layouts;

using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.Client.Pages.Account
{
    [Authorize]
    [Layout(typeof(AccountLayout))]
    [Route("/account/overview")]
    [Route("/account/overview/orders")]
    public partial class Orders : ComponentBase, IDisposable
    {
        #region Fields
        [Inject] IJSRuntime _jsRuntime { get; set; }
        [Inject] ICultureProvider _cultureProvider { get; set; }
        [Inject] IStringLocalizer<Orders> _localizer { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] private IAccountOrderApi _accountOrderApi { get; set; }
        
        /// <summary>
        /// Shared with the markup, which binds it to ActivityStatusView; the search is routed
        /// through it so the view can track the request.
        /// </summary>
        private ActivityMonitor _pastOrdersMonitor = new ActivityMonitor();
        /// <summary>
        /// Zero-based page index; it keeps its previous value when a navigation carries no parsable
        /// page parameter.
        /// </summary>
        private int _currentPage;
        #endregion

        #region  Data Bindings

        public Dictionary<string, Microsoft.Extensions.Primitives.StringValues> QueryParams { get; set; }
        SearchResult<OrderListInfo> _orders { get; set; }

        #endregion

        #region  External Events

        #region Page Load Events
        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            // Only an in-process runtime gets the subscription and the initial search.
            if (_jsRuntime is IJSInProcessRuntime)
            {
                _navigationManager.LocationChanged += HandleLocationChanged;
                // Both arguments are null because the handler reads everything from
                // _navigationManager and ignores sender and args.
                HandleLocationChanged(null, null);
            }
            else
            {
                // No search runs on this path, so the monitor is left flagged as loading.
                _pastOrdersMonitor.IsLoading = true;
            }
            await base.OnInitializedAsync();


        }

        private async void HandleLocationChanged(object sender, LocationChangedEventArgs e)
        {
            var uri = new System.Uri(_navigationManager.Uri);
            // Navigations to other paths are ignored, so the handler does nothing after the user
            // leaves these routes while the subscription is still active.
            if (!uri.AbsolutePath.Contains("/account/overview", StringComparison.InvariantCultureIgnoreCase) && !uri.AbsolutePath.Contains("/account/overview/orders", StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            var navigationManagerUri = new Uri(_navigationManager.Uri);
            var query = QueryHelpers.ParseQuery(navigationManagerUri.Query);
            if (query.TryGetValue("page", out var value) && int.TryParse(value, out var page))
            {
                // Converts the one-based query value to a zero-based index and clamps it: page=3
                // gives 2, while page=0 or page=-5 gives 0.
                _currentPage = Math.Max(0, page - 1);
            }
            // Page size ten must match the PageSize passed to Pagination in the markup; page index
            // 2 yields Skip 20 and Take 10.
            _orders = await _pastOrdersMonitor.RunTask(_accountOrderApi.SearchOrders(new SearchReaderRequest()
            {
                Take = 10,
                Skip = _currentPage * 10
            }));
            // Needed because a plain event handler is not a component event callback, so Blazor
            // does not re-render on its own after the await.
            StateHasChanged();
        }
        public void Dispose()
        {
            // Runs on every dispose; removing a handler that was never added, as on the
            // non-in-process path, is a no-op for C# events.
            _navigationManager.LocationChanged -= HandleLocationChanged;
        }
        #endregion
        #endregion
    }
}
