/*
 * Splits one nullable bool into separate true and false options, and writes every change back
 * through the inherited ValueChanged callback.
 */
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;
namespace Evberel.Components.Client
{
    public partial class ToggleCheckbox
    {
        [Parameter]
        public RenderFragment TrueContent { get; set; }
        [Parameter]
        public RenderFragment FalseContent { get; set; }
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public string LabelClass { get; set; }
        [Parameter]
        public bool HideValidationMessage { get; set; }
        /// <summary>
        /// Adds the disabled styling class only when Disabled is set; otherwise the class is an
        /// empty string.
        /// </summary>
        string _class =>
            Disabled ? "checkbox--disabled" : "";

        bool? _value => GetValue();

        private bool? GetValue()
        {
            return Value;
        }

        Task HandleTrueChange(bool? trueSelected)
        {
            return ValueChanged.InvokeAsync(trueSelected.Value);
        }

        /// <summary>
        /// The selection is inverted, so checking the false option (true) writes false to the bound
        /// value.
        /// </summary>
        Task HandleFalseChange(bool? falseSelected)
        {
            return ValueChanged.InvokeAsync(!falseSelected.Value);
        }

        /// <summary>
        /// Converts with the invariant culture and always reports success with no message. A string
        /// that fails to convert therefore never produces a validation error.
        /// </summary>
        protected override bool TryParseValueFromString(string value, out bool? result, out string validationErrorMessage)
        {
            BindConverter.TryConvertTo<bool?>(value, System.Globalization.CultureInfo.InvariantCulture, out result);
            validationErrorMessage = null;
            return true;
        }
    }
}
