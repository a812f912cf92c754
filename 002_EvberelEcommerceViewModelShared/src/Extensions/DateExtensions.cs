/*
 * Date conversion helpers. Short-date strings use the current culture's "d" pattern, and a null
 * DateTimeOffset gives an empty string. The nullable DateOnly and DateTime conversions pass null
 * through instead of throwing.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Extensions;

public static class DateExtensions
{
    public static string ToShortDateString(this DateTimeOffset dateTimeOffset)
    {
        return dateTimeOffset.ToString("d");
    }

    public static string ToShortDateString(this DateTimeOffset? dateTimeOffset)
    {
        if (!dateTimeOffset.HasValue)
        {
            return string.Empty;
        }
        return dateTimeOffset.Value.ToShortDateString();
    }
    public static DateTime? ToDateTime(this DateOnly? date,TimeOnly time)
    {
        return date == null ? null: date.Value.ToDateTime(time);
    }
    
    public static DateOnly? ToDateOnly(this DateTime? dateTime)
    {
        return dateTime == null ? null: DateOnly.FromDateTime(dateTime.Value);
    }
}
