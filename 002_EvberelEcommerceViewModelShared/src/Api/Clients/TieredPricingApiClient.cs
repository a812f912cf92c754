/*
 * Fetches tiered price summaries for products under /api/ViewModel/TieredPricing. One call posts a
 * bare list of core product ids to get the lowest prices. The other posts a TieredPriceRequest for
 * prices within a date range. Each returns a list of TieredPriceSummaryInfo from one request on
 * the injected IHttpClientCaller.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients
{
	public class TieredPricingApiClient : ITieredPricingApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public TieredPricingApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			

		public async Task<List<TieredPriceSummaryInfo>> GetLowestPricesForProducts(List<int> coreProductIds)
		{
			// The ids go in the body, not the URL, so a long id list does not make the URL longer.
			return await _httpClientCaller.SendAsync<List<int>, List<TieredPriceSummaryInfo>>(HttpMethod.Post, "/api/ViewModel/TieredPricing/GetLowestPricesForProducts", coreProductIds);
		}
		public async Task<List<TieredPriceSummaryInfo>> GetPricesForProductsWithinDateRange(TieredPriceRequest request)
		{
			return await _httpClientCaller.SendAsync<TieredPriceRequest, List<TieredPriceSummaryInfo>>(HttpMethod.Post, "/api/ViewModel/TieredPricing/GetPricesForProductsWithinDateRange", request);
		}
	}
}
