/*
 * Builds a search request from the current filters and keeps the latest result in _orders. Every
 * Update method stores one filter and then calls Search. Search sends the freeform term as the
 * search pattern and the other filters as aggregation filters keyed OrderReference, PlacedDate,
 * Channel and Status. Channel and status choices are held as int ids and turned into names through
 * _channels and _statuses before sending.
 */
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.SearchReaderPattern;
using TraderX.Core.SearchReaderPattern.Models;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Orders;

/// <summary>
/// Guest services' search over every order, by reference, guest name, placed date, channel and
/// status; each change of a filter searches again.
/// </summary>
[Authorize]
[Layout(typeof(GuestServicesLayout))]
[Route("/guestservices/orders")]
public partial class GuestServicesOrders
{
    /// <summary>
    /// Every search asks for 25 results and sets no skip, so only the first 25 matches come back.
    /// </summary>
    private const int PageSize = 25;

    [Inject] private IGuestServicesApi _guestServicesApi { get; set; }
    [Inject] private IStringLocalizer<GuestServicesOrders> _localizer { get; set; }
    [Inject] private ICultureProvider _cultureProvider { get; set; }

    private readonly ActivityMonitor _ordersMonitor = new ActivityMonitor();
    private readonly GuestServicesOrderFilterRequest _filterRequest = new GuestServicesOrderFilterRequest();

    /// <summary>
    /// Selected channel ids are translated through this map, so a selected id must be one of its
    /// keys.
    /// </summary>
    private readonly Dictionary<int, string> _channels = new() { [0] = "Online", [1] = "Guest Services" };
    /// <summary>
    /// Status ids are the enum's int values, mapped to the enum member names that are sent as
    /// filter values.
    /// </summary>
    private readonly Dictionary<int, string> _statuses = Enum.GetValues<Status>().ToDictionary(s => (int)s, s => s.ToString());
    private List<int> _selectedChannels = new List<int>();
    private List<int> _selectedStatuses = new List<int>();

    private SearchResult<OrderListInfo> _orders;

    protected override async Task OnInitializedAsync()
    {
        // The first search runs with every filter empty.
        await Search();
    }

    private async Task Search()
    {
        _orders = await _ordersMonitor.RunTask(_guestServicesApi.SearchOrders(new SearchReaderRequest
        {
            SearchPattern = _filterRequest.FreeformSearchField,
            Take = PageSize,
            AppliedSearchAggregationFilters = new[]
            {
                Filter("OrderReference", _filterRequest.OrderReference),
                Filter("PlacedDate", _filterRequest.OrderPlacedDate?.ToString("yyyy-MM-dd")),
                Filter("Channel", _selectedChannels.Select(c => _channels[c]).ToArray()),
                Filter("Status", _selectedStatuses.Select(s => _statuses[s]).ToArray())
            }
        }));
    }

    /// <summary>
    /// Blank or whitespace values are dropped, so an unset filter is still sent, with no items. For
    /// example, values "A" and " " give one applied item, "A".
    /// </summary>
    private static AppliedSearchAggregationFilter Filter(string key, params string[] values) => new AppliedSearchAggregationFilter
    {
        Key = key,
        Items = values.Where(v => !string.IsNullOrWhiteSpace(v)).Select(v => new SearchFilterItem { Name = v, Applied = true }).ToArray()
    };

    // The text filters report both key-up and change; an unchanged value does not search again.
    private async Task UpdateOrderReference(string reference)
    {
        if (reference == _filterRequest.OrderReference)
            return;
        _filterRequest.OrderReference = reference;
        await Search();
    }

    private async Task UpdateSearchTerm(string term)
    {
        if (term == _filterRequest.FreeformSearchField)
            return;
        _filterRequest.FreeformSearchField = term;
        await Search();
    }

    /// <summary>
    /// Unlike the text filters, a date change always searches, even when the date is unchanged.
    /// </summary>
    private async Task UpdatePlacedDate(DateOnly? date)
    {
        _filterRequest.OrderPlacedDate = date;
        await Search();
    }

    private async Task UpdateChannels(List<int> channels)
    {
        // A null selection becomes an empty list so Search can project it.
        _selectedChannels = channels ?? new List<int>();
        await Search();
    }

    private async Task UpdateStatuses(List<int> statuses)
    {
        _selectedStatuses = statuses ?? new List<int>();
        await Search();
    }

    /// <summary>
    /// Resets every filter before a single search, rather than one search per cleared filter.
    /// </summary>
    private async Task ClearFilters()
    {
        _filterRequest.OrderReference = null;
        _filterRequest.FreeformSearchField = null;
        _filterRequest.OrderPlacedDate = null;
        _selectedChannels = new List<int>();
        _selectedStatuses = new List<int>();
        await Search();
    }

    /// <summary>
    /// Escaping keeps the reference inside one path segment; for example "A B/1" becomes
    /// "A%20B%2F1".
    /// </summary>
    private static string OrderUrl(OrderListInfo order) => $"/guestservices/orders/{Uri.EscapeDataString(order.OrderReference)}";
}
