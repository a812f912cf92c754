/*
 * Creates hosted Worldline online EFTPOS checkouts through three POST endpoints under
 * /api/ViewModel/WorldlineOnlineEftpos: one for a normal payment, one anonymous, and one for a
 * stored-value top-up. Each sends its own request type. All three return a HostedPaymentResponse
 * from one call on the injected IHttpClientCaller.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients
{
	public class WorldlineOnlineEftposPaymentApiClient : IWorldlineOnlineEftposApi
	{
		/// <summary>
		/// Assigned only in the constructor; nothing in this class reassigns it.
		/// </summary>
		private TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

		public WorldlineOnlineEftposPaymentApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
		{
			_httpClientCaller = httpClientCaller;
		}
		public async Task<HostedPaymentResponse> CreateCheckout(PaymentRequest request)
		{
			return await _httpClientCaller.SendAsync<PaymentRequest, HostedPaymentResponse>(HttpMethod.Post, "/api/ViewModel/WorldlineOnlineEftpos/CreateCheckout", request);
		}

		/// <summary>
		/// Only the request type and the route separate this from CreateCheckout; the response is
		/// handled the same way.
		/// </summary>
		public async Task<HostedPaymentResponse> CreateCheckoutAnonymously(AnonymousPaymentRequest request)
		{
			return await _httpClientCaller.SendAsync<AnonymousPaymentRequest, HostedPaymentResponse>(HttpMethod.Post, "/api/ViewModel/WorldlineOnlineEftpos/CreateCheckoutAnonymously", request);
		}

		public async Task<HostedPaymentResponse> CreateCheckoutForStoredValue(StoredValueTopupPaymentRequest request)
		{
			return await _httpClientCaller.SendAsync<StoredValueTopupPaymentRequest, HostedPaymentResponse>(HttpMethod.Post, "/api/ViewModel/WorldlineOnlineEftpos/CreateCheckoutForStoredValue", request);
		}

	}
}
