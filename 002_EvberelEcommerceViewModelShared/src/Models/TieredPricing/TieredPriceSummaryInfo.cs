namespace Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;

/// <summary>
/// The current price tier of a product on one date or event. BasePrice is the standard price, so
/// BasePrice above Price is a saving. Remaining counts what is left at this tier unless Unlimited;
/// a HighlightLevel above 0 is the count at or below which "only N left" is shown.
/// </summary>
public class TieredPriceSummaryInfo
{
    public int CoreProductId { get; set; }
    public int? EventId { get; set; }
    public DateTime PriceDate { get; set; }
    public decimal Price { get; set; }
    public decimal BasePrice { get; set; }
    public int Remaining { get; set; }
    public bool Unlimited { get; set; }
    public int HighlightLevel { get; set; }
}
