/*
 * Provides a form-bound checkbox built on BaseInput. It draws a BasicCheckbox inside a
 * BaseInputWrapper, which receives this component as its Input along with whether to hide the
 * validation message. Value and ValueChanged are handed straight to BasicCheckbox, so user changes
 * flow out through ValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Evberel.Components.Client
{
    public class Checkbox : BaseInput<bool?>
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool Disabled { get; set; } = false;

        [Parameter]
        public bool Indeterminate { get; set; } = false;

        [Parameter]
        public string LabelClass { get; set; }

        [Parameter]
        public string BackgroundColor { get; set; }


        [Parameter]
        public bool HideValidationMessage { get; set; } = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BaseInputWrapper<bool?>>(0);
            builder.AddAttribute(1, "Input", this);
            builder.AddAttribute(2, "HideValidationMessage", HideValidationMessage);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(wrapperBuilder =>
            {
                wrapperBuilder.OpenComponent<BasicCheckbox>(4);
                wrapperBuilder.AddAttribute(5, "Disabled", Disabled);
                wrapperBuilder.AddAttribute(6, "Indeterminate", Indeterminate);
                wrapperBuilder.AddAttribute(7, "LabelClass", LabelClass);
                // Indeterminate only shows while BasicCheckbox has not yet seen a change, as its
                // GetValue decides.
                wrapperBuilder.AddAttribute(8, "Value", Value);
                wrapperBuilder.AddAttribute(9, "ValueChanged", ValueChanged);
                wrapperBuilder.AddAttribute(10, "BackgroundColor", BackgroundColor);
                wrapperBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(12, ChildContent)));
                wrapperBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The converter's success flag is ignored, and the method always returns true with a null
        /// message. A string that cannot be converted leaves result as TryConvertTo set it and
        /// never produces a validation error.
        /// </summary>
        protected override bool TryParseValueFromString(string value, [MaybeNullWhen(false)] out bool? result, [NotNullWhen(false)] out string validationErrorMessage)
        {
            BindConverter.TryConvertTo(value, CultureInfo.InvariantCulture, out result);
            validationErrorMessage = null;
            return true;
        }

    }
}
