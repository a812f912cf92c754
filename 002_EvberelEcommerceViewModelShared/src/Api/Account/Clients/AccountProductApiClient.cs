/*
 * Searches the signed-in guest's products. The SearchReaderRequest is posted to
 * /api/ViewModel/Account/Overview/Products through the injected IHttpClientCaller, and a
 * SearchResult of GuestProductInfo comes back.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients
{
	public class AccountProductApiClient : IAccountProductApi
	{
		/// <summary>
		/// Set once in the constructor; it is the only way this class makes a request.
		/// </summary>
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public AccountProductApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			

		public async Task<SearchResult<GuestProductInfo>> SearchGuestProducts(SearchReaderRequest request)
		{
			return await _httpClientCaller.SendAsync<SearchReaderRequest, SearchResult<GuestProductInfo>>(HttpMethod.Post, "/api/ViewModel/Account/Overview/Products", request);
		}
	}
}
