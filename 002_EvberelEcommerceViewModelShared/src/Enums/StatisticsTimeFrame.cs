/*
 * Lists six reporting windows, valued CurrentSeason 0 through Today 5 by declaration order.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Enums
{
    public enum StatisticsTimeFrame
    {
        CurrentSeason,
        PreviousSeason,
        PreviousMonth,
        PreviousSevenDays,
        PreviousDay,
        Today
    }
}
