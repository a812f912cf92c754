/*
 * Binds a nullable DateTime to a JQDatePicker rendered inside BaseInputWrapper, with text shown in
 * a chosen culture. The picker receives CurrentValue as a DateTime? and writes picks back through
 * ValueChanged, so picks never go through string parsing. TryParseValueFromString and
 * FormatValueAsString serve the base input's text path, and both use Culture. OnInitialized fills
 * in Culture before the first render, so both can rely on it.
 */
using Evberel.Components.Shared.JQuery;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Evberel.Components.Client;
public class DateInputCulture : BaseInput<DateTime?>
{


    /// <summary>
    /// A new Guid for each instance gives every picker on the page a distinct Id.
    /// </summary>
    private string _componentId = $"DateInputCulture-{Guid.NewGuid()}";

    [Parameter]
    public DateTime? MinDate { get; set; }

    [Parameter]
    public DateTime? MaxDate { get; set; }

    [Parameter]
    public CultureInfo Culture { get; set; }

    [Parameter]
    public bool HideValidationMessage { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool Readonly { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string BaseInputWrapperClass { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BaseInputWrapper<DateTime?>>(0);
        builder.AddAttribute(1, "BaseInput", this);
        builder.AddAttribute(2, "HideValidationMessage", HideValidationMessage);
        builder.AddAttribute(3, "Class", BaseInputWrapperClass);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<JQDatePicker>(5);
            childBuilder.AddAttribute(6, "Id", _componentId);
            childBuilder.AddAttribute(7, "Culture", Culture);
            childBuilder.AddAttribute(8, "MinDate", (object)MinDate);
            childBuilder.AddAttribute(9, "MaxDate", (object)MaxDate);
            childBuilder.AddAttribute(10, "Disabled", Disabled);
            childBuilder.AddAttribute(11, "Readonly", Readonly);
            childBuilder.AddAttribute(12, "Class", Class);
            childBuilder.AddAttribute(13, "Value", (object)CurrentValue);
            // Picks are assigned straight to the base class's CurrentValue setter.
            childBuilder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => CurrentValue = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // This runs only once at initialization. Without a Culture parameter, text follows the
        // culture of the current thread.
        if(Culture is null)
            Culture = CultureInfo.CurrentCulture;

        base.OnInitialized();
    }
    protected override bool TryParseValueFromString(string value, out DateTime? result, [NotNullWhen(false)] out string validationErrorMessage)
    {
        // The text is parsed with Culture, so day and month order follow that culture's
        // conventions. On failure, result holds whatever TryConvertTo set.
        if (BindConverter.TryConvertTo<DateTime?>(value, Culture, out result))
        {
            validationErrorMessage = null;
            return true;
        }
        else
        {
            validationErrorMessage = string.Format(Culture, "The {0} field must be a date.", DisplayName ?? FieldIdentifier.FieldName);
            return false;
        }
    }

    protected override string FormatValueAsString(DateTime? value)
    {
        if (value.HasValue)
        {
            // The culture's short date pattern is used, so for en-US (M/d/yyyy) a value shows as
            // month/day/year without leading zeros. The time part is dropped.
            return BindConverter.FormatValue(value.Value, Culture.DateTimeFormat.ShortDatePattern, Culture);
        }
        else
        {
            return string.Empty;
        }
    }
}
