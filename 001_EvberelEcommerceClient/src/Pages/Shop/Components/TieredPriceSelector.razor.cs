using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

/// <summary>
/// Date-based price picker for tiered-price products. A row of days shows the lowest price each
/// day; for the chosen day there is one card per tier price of the product, or of each
/// sub-variant. Prices are loaded for the days in view; a choice is reported through
/// OnPriceSelected with the search that produced it.
/// </summary>
public partial class TieredPriceSelector
{
    /// <summary>
    /// Days fetched from the start of the range in view; the date row never shows more.
    /// </summary>
    private const int RangeDays = 7;

    [Inject]
    private ITieredPricingApi _tieredPricingApi { get; set; }

    [Inject]
    private IBootstrapState _bootstrapState { get; set; }

    [Inject]
    private IStringLocalizer<TieredPriceSelector> _localizer { get; set; }

    /// <summary>
    /// The key of this product's choice in TieredPriceSelections: the variant's core product id,
    /// or the variant id for a product priced by its sub-variants.
    /// </summary>
    [Parameter]
    public int VariantCoreProductId { get; set; }

    /// <summary>
    /// The core products whose prices are offered, with the name each card shows.
    /// </summary>
    [Parameter]
    public List<(string Name, int Id)> CoreProductNameIds { get; set; } = new();

    [Parameter]
    public Dictionary<int, TieredPriceSelection> TieredPriceSelections { get; set; } = new();

    [Parameter]
    public string ProductName { get; set; }

    [Parameter]
    public EventCallback<TieredPriceSelection> OnPriceSelected { get; set; }

    /// <summary>
    /// Raised when another range of days has been loaded, since a choice made from the earlier
    /// search no longer matches it.
    /// </summary>
    [Parameter]
    public EventCallback OnPricesRefreshed { get; set; }

    private List<TieredPriceSummaryInfo> _prices = new();
    private TieredPriceRequest _request;
    private DateTime _selectedDate = DateTime.Today;
    private bool _loading;
    private TieredPricingSettings _tieredPricingSettings = new();

    private TieredPriceSelection _currentSelection =>
        TieredPriceSelections != null && TieredPriceSelections.TryGetValue(VariantCoreProductId, out var selection) ? selection : null;

    protected override async Task OnInitializedAsync()
    {
        _tieredPricingSettings = _bootstrapState.Bootstrap.GetItem()?.TieredPricingSettings ?? new TieredPricingSettings();

        // An earlier choice reopens on its own day; otherwise the picker opens on today.
        if (_currentSelection?.Price.PriceDate.Date is { } selectedDate && selectedDate >= DateTime.Today)
        {
            _selectedDate = selectedDate;
        }

        // The first load centres the range on the chosen day, as the date row does.
        var rangeStart = _selectedDate.AddDays(-(RangeDays / 2));
        await LoadPrices(rangeStart < DateTime.Today ? DateTime.Today : rangeStart);
    }

    private async Task LoadPrices(DateTime rangeStart)
    {
        var request = new TieredPriceRequest
        {
            CoreProductIds = CoreProductNameIds.Select(p => p.Id).Distinct().ToList(),
            StartDate = rangeStart.Date,
            EndDate = rangeStart.Date.AddDays(RangeDays)
        };

        _loading = true;
        StateHasChanged();
        try
        {
            _prices = await _tieredPricingApi.GetPricesForProductsWithinDateRange(request) ?? new List<TieredPriceSummaryInfo>();
            _request = request;
        }
        finally
        {
            _loading = false;
        }
    }

    private void HandleDateChanged(DateTime date)
    {
        _selectedDate = date.Date;
    }

    private async Task HandleDateRangeChanged(DateTime rangeStart)
    {
        var start = rangeStart.Date < DateTime.Today ? DateTime.Today : rangeStart.Date;
        if (_request is not null && start == _request.StartDate)
        {
            return;
        }

        await LoadPrices(start);
        await OnPricesRefreshed.InvokeAsync();
    }

    private Task HandlePriceSelected(TieredPriceSummaryInfo price)
    {
        return OnPriceSelected.InvokeAsync(new TieredPriceSelection(price, price.CoreProductId, _request));
    }

    private static bool IsAvailable(TieredPriceSummaryInfo price) => price.Unlimited || price.Remaining > 0;

    /// <summary>
    /// A day is disabled when none of its prices has places left, or when it has no prices.
    /// </summary>
    private bool IsDateDisabled(DateTime date)
    {
        return !_prices.Any(p => p.PriceDate.Date == date.Date && IsAvailable(p));
    }

    private decimal? GetLowestPrice(DateTime date)
    {
        var prices = _prices.Where(p => p.PriceDate.Date == date.Date && IsAvailable(p)).ToList();
        return prices.Any() ? prices.Min(p => p.Price) : null;
    }

    /// <summary>
    /// The day's available prices in the order of CoreProductNameIds, each with its product's
    /// name; a product with several prices that day (one per event) lists them cheapest first.
    /// </summary>
    private IEnumerable<(string Name, TieredPriceSummaryInfo Price)> GetPricesForDate(DateTime date)
    {
        foreach (var (name, id) in CoreProductNameIds)
        {
            var prices = _prices
                .Where(p => p.CoreProductId == id && p.PriceDate.Date == date.Date && IsAvailable(p))
                .OrderBy(p => p.Price);
            foreach (var price in prices)
            {
                yield return (name, price);
            }
        }
    }

    private bool IsSelected(TieredPriceSummaryInfo price)
    {
        var selected = _currentSelection?.Price;
        return selected is not null
               && selected.CoreProductId == price.CoreProductId
               && selected.EventId == price.EventId
               && selected.PriceDate.Date == price.PriceDate.Date;
    }
}
