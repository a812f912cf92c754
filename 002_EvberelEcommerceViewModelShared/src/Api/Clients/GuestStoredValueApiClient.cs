/*
 * Drives the stored-value endpoints under /api/ViewModel/StoredValue. It stages a top-up order,
 * reads the guest's or an associate's balance, reads history together with the balance through a
 * search request, and checks an order for an outstanding Worldline transaction. Each method awaits
 * one request on the injected IHttpClientCaller. Balances come back as plain decimals with no
 * wrapper.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TraderX.Core.SearchReaderPattern;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients
{
	public class GuestStoredValueApiClient : IGuestStoredValueApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public GuestStoredValueApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<StageStoredValueResponse> StageTopUpOrder(StageStoredValueRequest request)
		{
			return await _httpClientCaller.SendAsync<StageStoredValueRequest, StageStoredValueResponse>(HttpMethod.Post, "/api/ViewModel/StoredValue/StageTopUpOrder", request);
		}
		public async Task<decimal> GetStoredValueBalance()
		{
			return await _httpClientCaller.SendAsync<decimal>(HttpMethod.Get, "/api/ViewModel/StoredValue/StoredValueBalance");
		}
		public async Task<decimal> GetAssociateStoredValueBalance(int id)
		{
			// The associate id is an int, so it goes straight into the path: id 15 requests
			// /api/ViewModel/StoredValue/AssociateStoredValueBalance/15.
			return await _httpClientCaller.SendAsync<decimal>(HttpMethod.Get, $"/api/ViewModel/StoredValue/AssociateStoredValueBalance/{id}");
		}
		public async Task<StoredValueHistoryBalanceResponse> GetStoredValueHistoryAndBalance(SearchReaderRequest request)
		{
			return await _httpClientCaller.SendAsync<SearchReaderRequest, StoredValueHistoryBalanceResponse>(HttpMethod.Post, "/api/ViewModel/StoredValue/GetStoredValueHistoryAndBalance", request);
		}
		public async Task<bool> CheckIfOutstandingWorldlineTransaction(string orderId)
		{
			// orderId is URL-encoded into the query string, so an id containing & or spaces stays
			// one parameter.
			return await _httpClientCaller.SendAsync<bool>(HttpMethod.Get, "/api/ViewModel/StoredValue/CheckIfOutstandingWorldlineTransaction?" + $"orderId={enc(orderId)}");
		}
	}
}
