/*
 * Unlike StatisticsTimeFrame, LastSeason is 0 and CurrentSeason is 1 here; Today is 5.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public enum StatisticsPeriod
    {
        LastSeason,
        CurrentSeason,
        Last30Days,
        Last7Days,
        Yesterday,
        Today
    }
}
