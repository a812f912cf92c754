/*
 * The sort, the statistics period and the location ids for a leaderboard query; the location list
 * starts empty.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class LeaderboardRequest
{
    public LeaderboardSort SortBy { get; set; }
    public StatisticsPeriod Period { get; set; }
    public List<int> LocationIds { get; set; } = new();
}
