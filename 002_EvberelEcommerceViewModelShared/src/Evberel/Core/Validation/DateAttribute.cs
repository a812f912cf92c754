using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace Evberel.Core.Validation;

/// <summary>
/// Checks a date of birth style value: it must be a date that is not after today (local date;
/// today itself is accepted, matching the date pickers' MaxDate of DateTime.Today). Null and empty
/// strings pass and are left to RequiredIf. Strings are parsed with the current culture; anything
/// that is not a date fails.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class DateAttribute : ValidationAttribute
{
    public DateAttribute()
        : base("The {0} field must not be a future date.")
    {
    }

    public override bool IsValid(object value)
    {
        DateTime date;
        switch (value)
        {
            case null:
                return true;
            case DateTime dateTime:
                date = dateTime.Date;
                break;
            case DateTimeOffset dateTimeOffset:
                date = dateTimeOffset.Date;
                break;
            case DateOnly dateOnly:
                date = dateOnly.ToDateTime(TimeOnly.MinValue);
                break;
            case string text when string.IsNullOrWhiteSpace(text):
                return true;
            case string text:
                if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var parsed))
                {
                    return false;
                }
                date = parsed.Date;
                break;
            default:
                return false;
        }

        return date <= DateTime.Today;
    }
}
