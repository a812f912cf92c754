/*
 * Calls the /api/ViewModel/GuestServicesBasketTracking endpoints. They start and release an edit
 * on a guest basket, check a basket or an order reference for an active operator, ask whether a
 * lead guest can be set, and signal a guest disconnect. Ids travel in the query string through
 * enc; the other calls carry no parameters. Every method is a single awaited request on the
 * injected IHttpClientCaller.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients
{
	public class GuestServicesBasketTrackingApiClient : IGuestServicesBasketTrackingApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public GuestServicesBasketTrackingApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        /// <summary>
        /// Query values pass through ToString and then UrlEncode, so a basket id "ab/12 x" is sent
        /// as "ab%2f12+x". A null id throws a NullReferenceException before any request is made.
        /// </summary>
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<Response<bool>> InitiateEditGuestBasket(string basketId)
		{
			// The id is encoded so that characters like & or = inside it stay part of the one
			// basketId parameter instead of splitting the query.
			return await _httpClientCaller.SendAsync<Response<bool>>(HttpMethod.Post, "/api/ViewModel/GuestServicesBasketTracking/InitiateEditGuestBasket?" + $"basketId={enc(basketId)}");
		}
		public async Task<Response<bool>> ReleaseEditGuestBasket()
		{
			return await _httpClientCaller.SendAsync<Response<bool>>(HttpMethod.Post, "/api/ViewModel/GuestServicesBasketTracking/ReleaseEditGuestBasket");
		}
		public async Task<OperatorResponse> CheckGuestBasketForActiveOperatorSession(string guestBasketId)
		{
			return await _httpClientCaller.SendAsync<OperatorResponse>(HttpMethod.Post, "/api/ViewModel/GuestServicesBasketTracking/CheckGuestBasketForActiveOperatorSession?" + $"guestBasketId={enc(guestBasketId)}");
		}
		public async Task<OperatorResponse> GetActiveOperatorByOrderReference(string orderReference)
		{
			// This is the only GET in the class; the other lookups here use POST even when they
			// only pass a query value.
			return await _httpClientCaller.SendAsync<OperatorResponse>(HttpMethod.Get, "/api/ViewModel/GuestServicesBasketTracking/ActiveOperatorByOrderReference?" + $"orderReference={enc(orderReference)}");
		}
		public async Task<Response<bool>> CanSetLeadGuest()
		{
			return await _httpClientCaller.SendAsync<Response<bool>>(HttpMethod.Post, "/api/ViewModel/GuestServicesBasketTracking/CanSetLeadGuest");
		}
		public async Task GuestDisconnect()
		{
			// SendWithoutResponseAsync is awaited, but no result is read or returned.
			await _httpClientCaller.SendWithoutResponseAsync(HttpMethod.Post, "/api/ViewModel/GuestServicesBasketTracking/GuestDisconnect");
		}
	}
}
