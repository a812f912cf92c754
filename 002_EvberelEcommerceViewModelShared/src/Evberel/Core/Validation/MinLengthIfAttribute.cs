/*
 * Keeps MinLength's check behind a condition that RequiredIfAttribute evaluates. IsValid first
 * asks RequiredIfAttribute.IsConditionMet whether OtherPropertyName currently equals TargetValue.
 * When it does, IsValid measures the value and compares it with Length. When it fails, IsValid
 * reports the error against the member names that RequiredIfAttribute.MemberNames gives for the
 * context.
 */
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace Evberel.Core.Validation;

/// <summary>
/// MinLengthAttribute that applies only while another property equals TargetValue. As with
/// MinLength, null passes (leave that to RequiredIf) and strings, arrays and collections are
/// measured by Length or Count.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class MinLengthIfAttribute : ValidationAttribute
{
    /// <summary>
    /// The default message takes the display name as {0} and Length as {1}; a custom ErrorMessage
    /// replaces it.
    /// </summary>
    public MinLengthIfAttribute(string otherPropertyName, object targetValue, int length)
        : base("The field {0} must be a string or array type with a minimum length of '{1}'.")
    {
        OtherPropertyName = otherPropertyName;
        TargetValue = targetValue;
        Length = length;
    }

    public string OtherPropertyName { get; }
    public object TargetValue { get; }
    public int Length { get; }

    /// <summary>
    /// The condition reads another member of the object, so this attribute can only run with a
    /// validation context.
    /// </summary>
    public override bool RequiresValidationContext => true;

    public override string FormatErrorMessage(string name)
    {
        // Fills in the message; for example a display name Code with Length 3 gives "The field
        // Code must be a string or array type with a minimum length of '3'."
        return string.Format(CultureInfo.CurrentCulture, ErrorMessageString, name, Length);
    }

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        // Null always passes, and so does any value while the condition does not hold.
        if (value == null || !RequiredIfAttribute.IsConditionMet(validationContext, OtherPropertyName, TargetValue))
        {
            return ValidationResult.Success;
        }

        // Arrays and lists are measured through ICollection.Count; any other type, such as an
        // IEnumerable that is not a collection, throws instead of passing.
        var length = value switch
        {
            string text => text.Length,
            ICollection collection => collection.Count,
            _ => throw new InvalidOperationException($"{nameof(MinLengthIfAttribute)} cannot measure a {value.GetType().Name}."),
        };

        // A length equal to Length passes; for example, with Length 3, a two-item list fails and a
        // three-character string passes.
        return length >= Length
            ? ValidationResult.Success
            : new ValidationResult(FormatErrorMessage(validationContext.DisplayName), RequiredIfAttribute.MemberNames(validationContext));
    }
}
