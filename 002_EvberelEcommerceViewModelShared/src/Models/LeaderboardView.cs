/*
 * Leaderboard audiences: AllPassholders is 0 and FriendsAndFamily is 1, by declaration order.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public enum LeaderboardView
    {
        AllPassholders,
        FriendsAndFamily
    }
}
