/*
 * Renders a labelled checkbox with a three-state value, where null gives an indeterminate look. A
 * style block defines a per-colour CSS custom property, which the input picks up through a
 * matching class. The shown state comes from GetValue, which reads Value, Indeterminate and the
 * private _changed flag. HandleChange sets that flag and reports the new value through
 * ValueChanged, so the parent must pass it back in as Value.
 */
using Evberel.Components.Client.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace Evberel.Components.Client
{
    public class BasicCheckbox : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool? Value { get; set; }

        [Parameter]
        public EventCallback<bool?> ValueChanged { get; set; }

        [Parameter]
        public bool Indeterminate { get; set; } = false;

        [Parameter]
        public bool Disabled { get; set; } = false;

        [Parameter]
        public string LabelClass { get; set; }

        [Parameter]
        public string BackgroundColor { get; set; }
        private string _class => Disabled ? "checkbox--disabled" : "";
        private string _indeterminateClass => _value == null ? "checkbox__box--indeterminate" : "";

        private bool? _value => GetValue();

        /// <summary>
        /// Operator precedence makes the expression read as (Value ?? Indeterminate is true) ?
        /// Value : false. A set Value is returned as is, and null stays null only while
        /// Indeterminate is true. Before any change, Indeterminate forces null. For example, Value
        /// true with Indeterminate true shows indeterminate until the first click, and after that
        /// the box shows whatever Value the parent passes back.
        /// </summary>
        private bool? GetValue()
        {
            if (_changed)
            {
                return Value ?? Indeterminate is true ? Value : false;
            }
            else if(Indeterminate) {
                return null;
            }
            else
            {
                return Value ?? Indeterminate is true ? Value : false ;
            }
        }

        private async void HandleChange(ChangeEventArgs args)
        {
            var value = (bool)args.Value;
            // The flag is set before ValueChanged is invoked, so the re-render that follows no
            // longer forces null from Indeterminate. The flag is never cleared.
            _changed = true;
            await ValueChanged.InvokeAsync(value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "style");
            builder.AddMarkupContent(1, "\r\n    .colored-checkbox_");
            // The class name is the colour without its hash, which matches coloredClass below, so
            // each colour gets its own rule.
            builder.AddContent(2, BackgroundColor.RemoveHashSymbol());
            builder.AddMarkupContent(3, " {\r\n        --evberel-checkbox-bg-checked: ");
            builder.AddContent(4, BackgroundColor);
            builder.AddMarkupContent(5, ";\r\n    }\r\n");
            builder.CloseElement();

            builder.AddMarkupContent(6, "\r\n\r\n");

            builder.OpenElement(7, "label");
            builder.AddAttribute(8, "class", $"checkbox {_class}");

            var coloredClass = !string.IsNullOrEmpty(BackgroundColor)
                ? $"colored-checkbox_{BackgroundColor.RemoveHashSymbol()}"
                : "";

            builder.OpenElement(9, "input");
            builder.AddAttribute(10, "disabled", Disabled);
            builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleChange));
            builder.AddAttribute(12, "type", "checkbox");
            builder.AddAttribute(13, "class", $"checkbox__box {_indeterminateClass} {coloredClass}");
            // A null value renders unchecked; the indeterminate look comes only from the class.
            builder.AddAttribute(14, "checked", _value ?? false);
            builder.CloseElement();

            builder.AddMarkupContent(15, "\r\n    ");

            builder.OpenComponent<Text>(16);
            builder.AddAttribute(17, "Typography", Typography.Label2);
            builder.AddAttribute(18, "Class", LabelClass);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(20, ChildContent)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private bool _changed = false;
    }
}
