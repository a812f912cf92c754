/*
 * The leaderboard entries; the list starts empty rather than null.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class LeaderboardInfo
{
    public List<LeaderboardItemInfo> Items { get; set; } = new();
}
