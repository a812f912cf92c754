namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// The global leaderboard and the one of the guest's associates. AuthorizedToViewLeaderboard is
/// false until the guest agrees to share their own statistics.
/// </summary>
public class LeaderboardGroupInfo
{
    public bool AuthorizedToViewLeaderboard { get; set; }
    public LeaderboardInfo GlobalLeaderboard { get; set; }
    public LeaderboardInfo AssociateLeaderboard { get; set; }
    public List<LocationInfo> Locations { get; set; } = new();
}
