using System.ComponentModel.DataAnnotations;

namespace Evberel.Core.Validation;

/// <summary>
/// Makes the property required while another property of the same object equals TargetValue
/// (for example <c>[RequiredIf(nameof(EmailMandatory), true)]</c>). "Required" follows
/// RequiredAttribute: null and empty or whitespace-only strings are missing; any other value,
/// including false or 0, is present. When the condition does not hold, nothing is checked.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class RequiredIfAttribute : ValidationAttribute
{
    public RequiredIfAttribute(string otherPropertyName, object targetValue)
        : base("The {0} field is required.")
    {
        OtherPropertyName = otherPropertyName;
        TargetValue = targetValue;
    }

    public string OtherPropertyName { get; }
    public object TargetValue { get; }

    public override bool RequiresValidationContext => true;

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        if (!IsConditionMet(validationContext, OtherPropertyName, TargetValue) || HasValue(value))
        {
            return ValidationResult.Success;
        }

        return new ValidationResult(FormatErrorMessage(validationContext.DisplayName), MemberNames(validationContext));
    }

    /// <summary>
    /// True when the named property of the object being validated equals targetValue (object.Equals,
    /// so a bool? holding true matches true, and null matches only null). Throws when the object has
    /// no such property, as that is a mistake in the model.
    /// </summary>
    internal static bool IsConditionMet(ValidationContext validationContext, string otherPropertyName, object targetValue)
    {
        return Equals(ReadProperty(validationContext, otherPropertyName), targetValue);
    }

    internal static object ReadProperty(ValidationContext validationContext, string propertyName)
    {
        ArgumentNullException.ThrowIfNull(validationContext);
        var instance = validationContext.ObjectInstance;
        var property = instance.GetType().GetProperty(propertyName);
        if (property == null)
        {
            throw new InvalidOperationException($"No property named {propertyName} on {instance.GetType().Name}.");
        }

        return property.GetValue(instance);
    }

    internal static bool HasValue(object value)
    {
        return value switch
        {
            null => false,
            string text => !string.IsNullOrWhiteSpace(text),
            _ => true,
        };
    }

    internal static string[] MemberNames(ValidationContext validationContext)
    {
        return validationContext.MemberName != null ? new[] { validationContext.MemberName } : null;
    }
}
