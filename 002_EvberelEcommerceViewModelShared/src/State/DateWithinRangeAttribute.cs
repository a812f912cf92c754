/*
 * Validates a date against two other properties of the same object, named when the attribute is
 * applied. IsValid uses reflection through ReadDate to read the lower bound first and the upper
 * bound only if the lower one passes. The first bound that fails decides the message.
 */
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.State;

/// <summary>
/// Checks a DateTime? against lower and upper bounds read from two other DateTime? properties of
/// the same object. Bounds are inclusive; a null value or a null bound is not checked.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class DateWithinRangeAttribute : ValidationAttribute
{
    public DateWithinRangeAttribute(string minDatePropertyName, string maxDatePropertyName)
    {
        MinDatePropertyName = minDatePropertyName;
        MaxDatePropertyName = maxDatePropertyName;
    }

    public string MinDatePropertyName { get; }
    public string MaxDatePropertyName { get; }

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        // Null and any value that is not a DateTime pass at once, so the bound properties are
        // never read for them.
        if (value is not DateTime date)
        {
            return ValidationResult.Success;
        }

        var displayName = validationContext.DisplayName;
        // The error is tied to the member when the context names one; otherwise no member names
        // are given.
        var memberNames = validationContext.MemberName != null ? new[] { validationContext.MemberName } : null;

        var minDate = ReadDate(validationContext.ObjectInstance, MinDatePropertyName);
        if (minDate.HasValue && date < minDate.Value)
        {
            // A set ErrorMessage replaces the built-in text. Otherwise the bound is printed as a
            // short date in the current culture, as in "Start cannot be earlier than" followed by
            // the date.
            return new ValidationResult(ErrorMessage ?? $"{displayName} cannot be earlier than {minDate.Value.ToShortDateString()}", memberNames);
        }

        var maxDate = ReadDate(validationContext.ObjectInstance, MaxDatePropertyName);
        // Equal to either bound passes, because only strictly earlier or later dates fail.
        if (maxDate.HasValue && date > maxDate.Value)
        {
            return new ValidationResult(ErrorMessage ?? $"{displayName} cannot be later than {maxDate.Value.ToShortDateString()}", memberNames);
        }

        return ValidationResult.Success;
    }

    private static DateTime? ReadDate(object instance, string propertyName)
    {
        // A bound property name that does not exist on the instance throws, rather than passing
        // silently.
        var property = instance?.GetType().GetProperty(propertyName);
        if (property == null)
        {
            throw new InvalidOperationException($"{nameof(DateWithinRangeAttribute)}: no property named {propertyName} on {instance?.GetType().Name}.");
        }

        // A bound whose value is null or not a DateTime yields null and so does not limit the
        // date.
        return property.GetValue(instance) as DateTime?;
    }
}
