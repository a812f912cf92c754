/*
 * Binds TValue to a native multi-select rendered inside BaseInputWrapper. It cascades itself so
 * that child content can reach it. For display, CurrentValue is formatted by BindConverter into
 * the select's value attribute. On change, the binder converts the selected option values to a
 * string array. SetCurrentValueAsStringArray then converts that array to TValue and assigns
 * CurrentValue. TryParseValueFromString covers the base input's single-string path, using the
 * current culture and a generic message.
 */
using Evberel.Components.Shared.JQuery;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Evberel.Components.Client;

public class MultiSelectInput<TValue> : BaseInput<TValue>
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    private string _componentId = $"MultiSelectInput_{Guid.NewGuid()}";
    /// <summary>
    /// BindConverter.FormatValue(object) returns an object, so ToString produces the attribute
    /// text. A null result stays null.
    /// </summary>
    private string _asString => BindConverter.FormatValue(CurrentValue)?.ToString();
    /// <summary>
    /// A new binder is created each time this property is read. A null existing value means the
    /// binder does not compare against the current selection.
    /// </summary>
    EventCallback<ChangeEventArgs> _onChange => EventCallback.Factory.CreateBinder<string[]>(this, SetCurrentValueAsStringArray, null);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BaseInputWrapper<TValue>>(0);
        builder.AddAttribute(1, "BaseInput", this);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(wrapperBuilder =>
        {
            wrapperBuilder.OpenComponent<CascadingValue<MultiSelectInput<TValue>>>(3);
            wrapperBuilder.AddAttribute(4, "Value", this);
            wrapperBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenElement(6, "select");
                contentBuilder.AddAttribute(7, "value", _asString);
                contentBuilder.AddAttribute(8, "onchange", _onChange);
                contentBuilder.AddAttribute(9, "class", CssClass);
                // With no value given, the boolean multiple attribute is present on the element,
                // which lets the browser report several selected options.
                contentBuilder.AddAttribute(10, "multiple");
                contentBuilder.AddContent(11, ChildContent);
                contentBuilder.CloseElement();
                contentBuilder.AddMarkupContent(13, "<div class=\"input__select\"><svg xmlns=\"http://www.w3.org/2000/svg\" fill=\"none\" viewBox=\"0 0 28 28\"><circle cx=\"14\" cy=\"14\" r=\"14\" fill=\"var(--evberel-primary-20)\" transform=\"rotate(-180 14 14)\"></circle><path stroke=\"var(--evberel-primary-400)\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.4\" d=\"m9 12 5 5 5-5\"></path></svg></div>");
            }));
            wrapperBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override bool TryParseValueFromString(string value, [MaybeNullWhen(false)] out TValue result, [NotNullWhen(false)] out string validationErrorMessage)
    {
        if (BindConverter.TryConvertTo<TValue>(value, CultureInfo.CurrentCulture, out var parsedValue))
        {
            result = parsedValue!;
            validationErrorMessage = null;
            return true;
        }
        else
        {
            result = default!;
            // The message names the display name when one is set, and the field name otherwise.
            validationErrorMessage = $"The {DisplayName ?? FieldIdentifier.FieldName} field is not valid.";
            return false;
        }
    }

    private void SetCurrentValueAsStringArray(string[] value)
    {
        // If the selected strings cannot be converted to TValue, CurrentValue becomes
        // default(TValue), which is null for reference types. No validation message is raised on
        // this path.
        var parsedValue = BindConverter.TryConvertTo<TValue>(value, CultureInfo.CurrentCulture, out var result) ? result : default;
        CurrentValue = parsedValue;
    }
}
