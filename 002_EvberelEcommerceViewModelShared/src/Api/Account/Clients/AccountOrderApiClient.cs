/*
 * Wraps the guest-order endpoints under /api/ViewModel/GuestOrder behind IAccountOrderApi. Each
 * method turns into one awaited request on the injected IHttpClientCaller and returns its typed
 * result. The class keeps no state beyond that caller, so its methods can be called in any order.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TraderX.Core.SearchReaderPattern;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients
{
	public class AccountOrderApiClient : IAccountOrderApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public AccountOrderApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        /// <summary>
        /// Makes a value safe for a URL by calling ToString and then UrlEncode, so "a b&amp;c"
        /// becomes "a+b%26c". A null value throws on ToString before any encoding happens.
        /// </summary>
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<OrderInfo> GetOrder(string locator)
		{
			// The locator goes into the path as given, as its last segment, so locator "ABC123"
			// requests /api/ViewModel/GuestOrder/ABC123.
			return await _httpClientCaller.SendAsync<OrderInfo>(HttpMethod.Get, "/api/ViewModel/GuestOrder/" + $"{locator}");
		}
		public async Task<SearchResult<OrderListInfo>> SearchOrders(SearchReaderRequest request)
		{
			return await _httpClientCaller.SendAsync<SearchReaderRequest, SearchResult<OrderListInfo>>(HttpMethod.Post, "/api/ViewModel/GuestOrder/SearchOrders", request);
		}
		public async Task<GuestLineReservationsInfo> GetLineReservations(GuestLineReservationsRequest request)
		{
			return await _httpClientCaller.SendAsync<GuestLineReservationsRequest, GuestLineReservationsInfo>(HttpMethod.Post, "/api/ViewModel/GuestOrder/GetLineReservations", request);
		}
	}
}
