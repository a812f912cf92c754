/*
 * Fetches the confirmation details of a placed order with one GET through the injected
 * IHttpClientCaller.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients
{
	public class OrderApiClient : IOrderApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public OrderApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<OrderConfirmationInfo> GetPlacedOrder(string id)
		{
			// The id becomes the last path segment as given, so id "1001" requests
			// /api/ViewModel/Order/PlacedOrder/1001.
			return await _httpClientCaller.SendAsync<OrderConfirmationInfo>(HttpMethod.Get, "/api/ViewModel/Order/PlacedOrder/" + $"{id}");
		}
	}
}
