namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// One row of a leaderboard; IsCurrentGuest marks the signed-in guest's own row.
/// </summary>
public class LeaderboardItemInfo
{
    public int Rank { get; set; }
    public string GuestName { get; set; }
    public bool IsCurrentGuest { get; set; }
    public int Days { get; set; }
    public int Vertical { get; set; }
    public int NumberOfRuns { get; set; }
}
