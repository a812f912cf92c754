/*
 * Shows one checkbox per entry in Options inside the shared input wrapper, and keeps the bound
 * value as an array of the checked keys. Each checkbox is ticked when its key is in the current
 * Value. Toggling a checkbox calls HandleChange, which builds a new array and raises ValueChanged,
 * so the parent's binding drives the next render. Text input is parsed to int[] using the current
 * culture.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;

public class CheckboxMultiSelect : BaseInput<int[]>
{
    [Parameter]
    public Dictionary<int, string> Options { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BaseInputWrapper<int[]>>(0);
        builder.AddAttribute(1, "Input", this);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenElement(3, "div");
            contentBuilder.AddAttribute(4, "class", "d-flex flex-column pt-2");

            // Every option reuses sequence numbers 5 to 11 and the loop sets no key, so checkboxes
            // are matched to options by their position.
            foreach (var option in Options)
            {
                contentBuilder.OpenElement(5, "div");
                contentBuilder.AddAttribute(6, "class", "my-1");
                contentBuilder.OpenComponent<BasicCheckbox>(7);
                contentBuilder.AddAttribute(8, "Value", (bool?)IsSelected(option.Key));
                // The lambda captures this iteration's option, so each callback reports its own
                // key.
                contentBuilder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<bool?>(this, v => HandleChange(option.Key, v)));
                contentBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(labelBuilder =>
                {
                    labelBuilder.AddContent(11, option.Value);
                }));
                contentBuilder.CloseComponent();
                contentBuilder.CloseElement();
            }

            contentBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    internal async Task HandleChange(int key, bool? value)
    {
        // A null from the checkbox is ignored and leaves the selection unchanged.
        if (value == null)
            return;

        var boolValue = value.GetValueOrDefault();

        List<int> newArray = new();
        if (Value != null)
        {
            newArray = Value.ToList();
        }

        // IsSelected reads the current Value, not the copy, so ticking a key that is already
        // selected, or unticking one that is not, raises no event. Example: with Value {1,3},
        // ticking 2 emits {1,3,2} and unticking 3 emits {1}.
        if (boolValue && !IsSelected(key))
        {
            newArray.Add(key);
            await ValueChanged.InvokeAsync(newArray.ToArray());
        }
        else if (!boolValue && IsSelected(key))
        {
            newArray.Remove(key);
            await ValueChanged.InvokeAsync(newArray.ToArray());
        }
    }

    private bool IsSelected(int key)
    {
        if (Value == null)
            return false;

        return Value.Contains(key);
    }

    protected override bool TryParseValueFromString(string value, [MaybeNullWhen(false)] out int[] result, [NotNullWhen(false)] out string validationErrorMessage)
    {
        bool isParsableValue = BindConverter.TryConvertTo<int[]>(value, CultureInfo.CurrentCulture, out var parsedValue);
        if (isParsableValue)
        {
            result = parsedValue;
            validationErrorMessage = null;
            return true;
        }
        else
        {
            result = default;
            // DisplayName is used when set; otherwise the message names the bound field.
            validationErrorMessage = $"The {DisplayName ?? FieldIdentifier.FieldName} field is not valid.";
            return false;
        }
    }
}
