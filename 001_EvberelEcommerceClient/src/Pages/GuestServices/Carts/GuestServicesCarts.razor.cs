/*
 * Searches the guests' carts through the guest services API by guest name and cart reference, and
 * hands the cart that staff pick to GuestServicesService for editing. Both filters live in the
 * shared _searchRequest field, and each handler updates it before calling Search. Search builds a
 * new request from that field every time and replaces _baskets with the result. The first search
 * runs on initialisation, before any filter is set.
 */
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.SearchReaderPattern;
using TraderX.Core.SearchReaderPattern.Models;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Carts;

/// <summary>
/// Guest services' search over the guests' carts, by reference and guest name; staff open one to
/// edit it for the guest, which GuestServicesService takes to the shop with that cart.
/// </summary>
[Authorize]
[Layout(typeof(GuestServicesLayout))]
[Route("/guestservices/carts")]
public partial class GuestServicesCarts
{
    /// <summary>
    /// Only Take is set on the request, with no offset, so each search asks for the first 25
    /// matches.
    /// </summary>
    private const int PageSize = 25;

    [Inject] private IGuestServicesApi _guestServicesApi { get; set; }
    [Inject] private GuestServicesService _gsService { get; set; }
    [Inject] private IStringLocalizer<GuestServicesCarts> _localizer { get; set; }
    [Inject] private ICultureProvider _cultureProvider { get; set; }

    private readonly ActivityMonitor _basketsMonitor = new ActivityMonitor();
    private readonly GuestServicesBasketSearchRequest _searchRequest = new GuestServicesBasketSearchRequest();

    private SearchResult<BasketSearchIndexInfo> _baskets;

    protected override async Task OnInitializedAsync()
    {
        await Search();
    }

    private async Task Search()
    {
        // A blank reference sends no aggregation filters, so only the guest-name pattern narrows
        // the search; a null pattern with no filters asks for unfiltered carts.
        _baskets = await _basketsMonitor.RunTask(_guestServicesApi.SearchGuestBaskets(new SearchReaderRequest
        {
            SearchPattern = _searchRequest.SearchTerm,
            Take = PageSize,
            AppliedSearchAggregationFilters = string.IsNullOrWhiteSpace(_searchRequest.BasketReference) ? null : new[]
            {
                new AppliedSearchAggregationFilter
                {
                    // The reference goes in as an applied item of the OrderReference aggregation,
                    // not as part of the free-text pattern.
                    Key = "OrderReference",
                    Items = new[] { new SearchFilterItem { Name = _searchRequest.BasketReference, Applied = true } }
                }
            }
        }));
    }

    // The inputs report both key-up and change; an unchanged value does not search again.
    private async Task UpdateBasketReference(string reference)
    {
        if (reference == _searchRequest.BasketReference)
            return;
        _searchRequest.BasketReference = reference;
        await Search();
    }

    private async Task UpdateGuestName(string name)
    {
        if (name == _searchRequest.SearchTerm)
            return;
        _searchRequest.SearchTerm = name;
        await Search();
    }

    private async Task ClearFilters()
    {
        // Both filters are cleared before one search, so clearing costs a single call rather than
        // two.
        _searchRequest.BasketReference = null;
        _searchRequest.SearchTerm = null;
        await Search();
    }

    /// <summary>
    /// A cart's order reference identifies it for editing too.
    /// </summary>
    private async Task EditBasket(BasketSearchIndexInfo basket)
    {
        await _gsService.SetBasketEditingState(basket.OrderReference, basket.OrderReference, basket.GuestName, false);
    }
}
