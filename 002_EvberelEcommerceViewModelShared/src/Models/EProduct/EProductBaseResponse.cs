namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// What the full and the lite product shapes share: identity, display texts and the prices
/// shown on product stamps and heroes. The tiered values are null for products without tiers.
/// </summary>
public class EProductBaseResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Slug { get; set; }
    public string HeadLine { get; set; }
    public string PromoText { get; set; }
    public string ImageUrl { get; set; }

    public decimal DisplayPrice { get; set; }
    public string DisplayPriceText { get; set; }

    public bool IsTieredPriceProduct { get; set; }
    public decimal? DisplayTieredPrice { get; set; }
    public decimal? DisplayTieredPriceCurrencySaving { get; set; }
    public decimal? DisplayTieredPricePercentageSaving { get; set; }
}
