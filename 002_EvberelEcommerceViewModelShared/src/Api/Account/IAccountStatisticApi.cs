/*
 * Statistics and leaderboard queries take request objects. GetRegions and
 * ShareSettingsAndGetLeaderboard take none and return LocationsResponse and LeaderboardResponse.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account;

public interface IAccountStatisticApi
{
    Task<StatisticsResponse> GetStatistics(StatisticsRequest request);
    Task<LeaderboardResponse> GetLeaderboard(LeaderboardRequest request);
    Task<LocationsResponse> GetRegions();
    Task<LeaderboardResponse> ShareSettingsAndGetLeaderboard();
}
