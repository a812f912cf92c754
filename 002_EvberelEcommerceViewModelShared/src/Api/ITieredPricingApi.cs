/*
 * Returns tiered price summaries for core products, either the lowest prices for a list of ids or
 * the prices within a date range.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface ITieredPricingApi
{
    Task<List<TieredPriceSummaryInfo>> GetLowestPricesForProducts(List<int> coreProductIds);
    Task<List<TieredPriceSummaryInfo>> GetPricesForProductsWithinDateRange(TieredPriceRequest request);
}
