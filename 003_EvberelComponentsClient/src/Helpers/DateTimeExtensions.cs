/*
 * Both methods return midnight of the Monday on or before the date. (day + 6) % 7 counts the days
 * since Monday, so Sunday gives 6.
 */
namespace Evberel.Components.Client.Helpers;
public static class DateTimeExtensions
{
    public static DateTime StartOfWeek(this DateTime dt)
    {
        return dt.AddDays(-((int)dt.DayOfWeek + 6) % 7).Date;
    }
    public static DateTime PreviousMonday(this DateTime dt)
    {
        int dayOfWeek = (int)dt.DayOfWeek;
        int daysToMonday = (dayOfWeek + 6) % 7;

        return dt.AddDays(-daysToMonday).Date;
    }
}
