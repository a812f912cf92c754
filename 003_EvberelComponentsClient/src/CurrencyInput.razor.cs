/*
 * Binds a BaseInput value through text shown as currency. The text passes through
 * GetValueToConvert whether it is read or written, and TryParseValueFromString strips "$" and
 * converts the text to TValue.
 */
using TraderX.Core.Essentials.Shared.Services;
using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

public partial class CurrencyInput<TValue> : BaseInput<TValue>
{
    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    [Parameter]
    public string Class { get; set; } = "";

    [Parameter]
    public bool Readonly { get; set; }

    [Parameter]
    public bool HideValidationMessage { get; set; }

    private string? _formattedValue
    {
        // Re-formats on every read, so the display is always the provider's currency form of the
        // current value.
        get => GetValueToConvert(CurrentValueAsString);
        set
        {
            var convertedValue = GetValueToConvert(value);
            // The normalized text, not the raw typed text, is what gets assigned and parsed.
            CurrentValueAsString = convertedValue;
        }
    }

    protected override bool TryParseValueFromString(string? value, out TValue result, out string validationErrorMessage)
    {
        value = value?.Replace("$", "");

        try
        {
            // Uses the underlying type for nullable TValue. For example, "$12.50" becomes "12.50"
            // and then 12.50m for decimal?.
            var converted = (TValue)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue));
            result = converted;
            validationErrorMessage = null;
            return true;
        }
        catch (Exception)
        {
            // On failure the message is empty and the result is default.
            validationErrorMessage = "";
            result = default(TValue);
            return false;
        }
    }
    private string GetValueToConvert(string formatted)
    {
        if (string.IsNullOrEmpty(formatted))
        {
            // Empty input is treated as zero, so it is displayed as the provider's formatted zero.
            formatted = "$0.00";
        }

        if (decimal.TryParse(formatted?.Replace("$", "") ?? "0", out var value))
        {
            return _cultureProvider.FormatCurrency(value);
        }

        // Text that does not parse as a decimal is returned unchanged.
        return formatted;
    }
}
