/*
 * Dropdown input component bound to a generic TValue, rendering caller-supplied options. It can
 * hide its validation message and be disabled.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TraderX.Core.Essentials.Shared.Extensions;

namespace Evberel.Components.Client;

public partial class SelectInput<TValue> : BaseInput<TValue> 
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public bool HideValidationMessage { get; set; } = false;
    
    [Parameter]
    public bool Disabled { get; set; } = false;

    protected override bool TryParseValueFromString(string value, out TValue result, out string validationErrorMessage)
    {
        // The success flag is ignored and result keeps whatever the converter set; parsing uses
        // the invariant culture and never reports a validation error.
        BindConverter.TryConvertTo<TValue>(value, System.Globalization.CultureInfo.InvariantCulture, out result);
        validationErrorMessage = null!;
        return true;
    }
}
