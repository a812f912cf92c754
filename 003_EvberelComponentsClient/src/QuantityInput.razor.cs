/*
 * Number input component bound to a generic TValue that converts between TValue and decimal so
 * numeric values can be handled uniformly. It exposes bounds, a step size, a unit label and a
 * toggle for quantity buttons. Typed text is turned back into TValue by TryParseValueFromString,
 * which hands results and error messages to the BaseInput base class.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

public partial class QuantityInput<TValue> : BaseInput<TValue> 
{
    [Parameter]
    public decimal? Min { get; set; }

    [Parameter]
    public decimal? Max { get; set; }

    [Parameter]
    public decimal StepAmount { get; set; } = 1M;

    [Parameter]
    public string? Unit { get; set; }

    [Parameter]
    public bool ShowQuantityButton { get; set; } = true;

    /// <summary>
    /// Reads the bound value as a decimal so it can be compared with Min, Max and StepAmount.
    /// </summary>
    private decimal _castValue => (decimal)Convert.ChangeType((object)CurrentValue!, TypeCode.Decimal);

    private void _setValue(decimal value)
    {
        // Converts back from decimal to TValue; for example with TValue int, 3M becomes 3.
        CurrentValue = (TValue)Convert.ChangeType((object)value, typeof(TValue));
    }

    protected override bool TryParseValueFromString(string? value, out TValue result, out string validationErrorMessage)
    {
        // Reports a validation message when the string cannot be converted to TValue.
        var targetType = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
        // A blank entry for a nullable TValue counts as a valid null; for a non-nullable type it
        // falls through to conversion.
        if (string.IsNullOrWhiteSpace(value) && targetType != typeof(TValue))
        {
            result = default!;
            validationErrorMessage = null!;
            return true;
        }
        try
        {
            // The conversion uses the current culture, so decimal separators follow the user's
            // locale.
            result = (TValue)Convert.ChangeType((object)value!, targetType);
            validationErrorMessage = null!;
            return true;
        }
        catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
        {
            result = default!;
            // Only format, cast and overflow failures reach here; other exceptions propagate.
            validationErrorMessage = "The value must be a number.";
            return false;
        }
    }
}
