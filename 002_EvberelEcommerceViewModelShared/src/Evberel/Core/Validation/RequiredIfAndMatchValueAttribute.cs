using System.ComponentModel.DataAnnotations;

namespace Evberel.Core.Validation;

/// <summary>
/// While another property equals TargetValue, the property must hold exactly RequiredValue
/// (for example a terms checkbox that must be ticked when the terms are mandatory); null fails too.
/// The message is read from the property named by errorMessagePropertyName when that holds a
/// non-blank string, otherwise ErrorMessage (or the default) is used.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class RequiredIfAndMatchValueAttribute : ValidationAttribute
{
    public RequiredIfAndMatchValueAttribute(string otherPropertyName, object targetValue, object requiredValue, string errorMessagePropertyName = null)
        : base("The {0} field is required.")
    {
        OtherPropertyName = otherPropertyName;
        TargetValue = targetValue;
        RequiredValue = requiredValue;
        ErrorMessagePropertyName = errorMessagePropertyName;
    }

    public string OtherPropertyName { get; }
    public object TargetValue { get; }
    public object RequiredValue { get; }
    public string ErrorMessagePropertyName { get; }

    public override bool RequiresValidationContext => true;

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        if (!RequiredIfAttribute.IsConditionMet(validationContext, OtherPropertyName, TargetValue)
            || (value != null && Equals(value, RequiredValue)))
        {
            return ValidationResult.Success;
        }

        var message = ErrorMessagePropertyName != null
            ? RequiredIfAttribute.ReadProperty(validationContext, ErrorMessagePropertyName) as string
            : null;
        if (string.IsNullOrWhiteSpace(message))
        {
            message = FormatErrorMessage(validationContext.DisplayName);
        }

        return new ValidationResult(message, RequiredIfAttribute.MemberNames(validationContext));
    }
}
