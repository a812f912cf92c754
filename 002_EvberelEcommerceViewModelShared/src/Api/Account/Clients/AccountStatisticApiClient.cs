/*
 * Fetches account statistics, leaderboards and regions from /api/ViewModel/AccountStatistics. Each
 * method makes one awaited request through the injected IHttpClientCaller. GetStatistics and
 * GetLeaderboard post a request body, while GetRegions is a plain GET.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients
{
	public class AccountStatisticApiClient : IAccountStatisticApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public AccountStatisticApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<StatisticsResponse> GetStatistics(StatisticsRequest request)
		{
			return await _httpClientCaller.SendAsync<StatisticsRequest, StatisticsResponse>(HttpMethod.Post, "/api/ViewModel/AccountStatistics/GetStatistics", request);
		}
		public async Task<LeaderboardResponse> GetLeaderboard(LeaderboardRequest request)
		{
			return await _httpClientCaller.SendAsync<LeaderboardRequest, LeaderboardResponse>(HttpMethod.Post, "/api/ViewModel/AccountStatistics/GetLeaderboard", request);
		}
		public async Task<LocationsResponse> GetRegions()
		{
			return await _httpClientCaller.SendAsync<LocationsResponse>(HttpMethod.Get, "/api/ViewModel/AccountStatistics/GetRegions");
		}
		public async Task<LeaderboardResponse> ShareSettingsAndGetLeaderboard()
		{
			// Sent as a POST with no body, so the call itself is the only input. It returns the
			// same LeaderboardResponse type that GetLeaderboard does.
			return await _httpClientCaller.SendAsync<LeaderboardResponse>(HttpMethod.Post, "/api/ViewModel/AccountStatistics/ShareSettingsAndGetLeaderboard");
		}
	}
}
