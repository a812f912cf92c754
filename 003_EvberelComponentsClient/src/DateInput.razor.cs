/*
 * Binds a DateTime, DateTimeOffset, DateOnly or TimeOnly value, nullable or not, to a native HTML
 * input rendered inside BaseInputWrapper. OnParametersSet uses Type to choose the input's type
 * attribute, the format string and the default parse error text. FormatValueAsString writes the
 * value in that format with the invariant culture. When the user edits, the onchange binder
 * assigns CurrentValueAsString, and the base input then calls TryParseValueFromString.
 * OnInitialized rejects any other type argument before the first render. Blazor runs OnInitialized
 * and then OnParametersSet before rendering, so _format is set before any formatting happens.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Evberel.Components.Client;

[Obsolete("Use DateInputCulture instead")]
public class DateInput<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] TValue> : BaseInput<TValue>
{
    // Format strings as defined in https://developer.mozilla.org/en-US/docs/Web/HTML/Element/input#Additional_attributes.
    private const string DateInputPlaceholder = "yyyy-mm-dd";
    private const string DateFormat = "yyyy-MM-dd";
    private const string DateTimeLocalFormat = "yyyy-MM-ddTHH:mm:ss";
    private const string MonthFormat = "yyyy-MM";
    private const string TimeFormat = "HH:mm:ss";
    /// <summary>
    /// The next three fields are filled together by OnParametersSet from Type. They are read by the
    /// render, by formatting and by parse error reporting.
    /// </summary>
    private string _typeAttributeValue;
    private string _format;
    private string _parsingErrorMessage;
    private bool _useFallbackDateInput;

    [Inject]
    private IJSRuntime _jsRuntime { get; set; }

    [Parameter]
    public InputDateType Type { get; set; }

    [Parameter]
    public bool HideValidationMessage { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string BaseInputWrapperClass { get; set; }

    [Parameter]
    public string ParsingErrorMessage { get; set; } = string.Empty;

    [Parameter]
    public bool Readonly { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BaseInputWrapper<TValue>>(0);
        builder.AddAttribute(1, "BaseInput", this);
        builder.AddAttribute(2, "HideValidationMessage", HideValidationMessage);
        builder.AddAttribute(3, "Class", BaseInputWrapperClass);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenElement(5, "input");
            childBuilder.AddAttribute(6, "type", _typeAttributeValue);
            // CurrentValueAsString already holds text produced by FormatValueAsString, so the
            // native control receives the format it expects for its type.
            childBuilder.AddAttribute(7, "value", BindConverter.FormatValue(CurrentValueAsString));
            childBuilder.AddAttribute(8, "placeholder", "yy/mm/dd");
            childBuilder.AddAttribute(9, "readonly", Readonly);
            childBuilder.AddAttribute(10, "disabled", Disabled);
            // The binder assigns the raw text to CurrentValueAsString, so every change goes
            // through TryParseValueFromString. The third argument is the current text.
            childBuilder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder<string>(this, value => CurrentValueAsString = value, CurrentValueAsString));
            childBuilder.AddAttribute(12, "class", CssClass + " " + Class);
            childBuilder.AddMultipleAttributes(13, AdditionalAttributes);
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The value in the input type's own format, which the native control reads.
    /// </summary>
    protected override string FormatValueAsString(TValue? value) => value switch
    {
        DateTime dateTimeValue => BindConverter.FormatValue(dateTimeValue, _format, CultureInfo.InvariantCulture),
        DateTimeOffset dateTimeOffsetValue => BindConverter.FormatValue(dateTimeOffsetValue, _format, CultureInfo.InvariantCulture),
        DateOnly dateOnlyValue => BindConverter.FormatValue(dateOnlyValue, _format, CultureInfo.InvariantCulture),
        TimeOnly timeOnlyValue => BindConverter.FormatValue(timeOnlyValue, _format, CultureInfo.InvariantCulture),
        _ => string.Empty,
    };

    protected override void OnInitialized()
    {
        // Nullable.GetUnderlyingType strips Nullable<>, so DateTime? passes the check as DateTime
        // does. For non-nullable types it returns null, and the ?? falls back to TValue itself.
        var targetType = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
        if (targetType != typeof(DateTime) &&
            targetType != typeof(DateTimeOffset) &&
            targetType != typeof(DateOnly) &&
            targetType != typeof(TimeOnly))
        {
            throw new InvalidOperationException($"Unsupported {GetType()} type param '{targetType}'.");
        }

        base.OnInitialized();
    }

    protected override bool TryParseValueFromString(string value, out TValue result, [NotNullWhen(false)] out string validationErrorMessage)
    {
        // The text is parsed with the invariant culture, which matches the fixed, culture-free
        // formats the native inputs send.
        if (BindConverter.TryConvertTo<TValue>(value, CultureInfo.InvariantCulture, out result))
        {
            validationErrorMessage = null;
            return true;
        }
        else
        {
            // _parsingErrorMessage holds a {0} slot that gets the display name, or the field name
            // when no display name is set. For example, Type Time with field Start gives "The
            // Start field must be a time.".
            validationErrorMessage = string.Format(CultureInfo.InvariantCulture, _parsingErrorMessage, DisplayName ?? FieldIdentifier.FieldName);
            return false;
        }
    }

    /// <summary>
    /// This runs on every parameter update, so a changed Type switches the input type, the format
    /// and the message on the next render. For example, a value at 14:05:09 with Type Time renders
    /// as "14:05:09". An enum value outside the four cases falls back to a text input that uses the
    /// date format.
    /// </summary>
    protected override void OnParametersSet()
    {
        (_typeAttributeValue, _format, var typeDisplayName) = Type switch
        {
            InputDateType.Date => ("date", DateFormat, "date"),
            InputDateType.DateTimeLocal => ("datetime-local", DateTimeLocalFormat, "date and time"),
            InputDateType.Month => ("month", MonthFormat, "year and month"),
            InputDateType.Time => ("time", TimeFormat, "time"),
            _ => ("text", DateFormat, "text"),
        };

        // The doubled braces in the interpolated string produce a literal {0} for the later
        // string.Format. A custom ParsingErrorMessage is also used as a format string, so any
        // braces in it must follow format syntax or string.Format throws.
        _parsingErrorMessage = string.IsNullOrEmpty(ParsingErrorMessage)
            ? $"The {{0}} field must be a {typeDisplayName}."
            : ParsingErrorMessage;
    }
}
