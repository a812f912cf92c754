/*
 * A text input for entering a verification code, built on the shared BaseInput<string>. It renders
 * inside BaseInputWrapper, which receives this component through its Input parameter. Each
 * keystroke updates CurrentValueAsString, and the typed string is accepted as-is without parsing.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evberel.Components.Client;

namespace Evberel.Ecommerce.Client.Pages.ClaimProfile.Components;

public class VerificationCodeInput : BaseInput<string>
{
    [Parameter]
    public string Placeholder { get; set; } = null!;

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public bool Readonly { get; set; } = false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BaseInputWrapper<string>>(0);
        builder.AddAttribute(1, "Input", this);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderInput);
        builder.CloseComponent();
    }

    private void RenderInput(RenderTreeBuilder builder)
    {
        builder.OpenElement(3, "input");
        builder.AddAttribute(4, "value", CurrentValue);
        builder.AddAttribute(5, "class", CssClass);
        builder.AddAttribute(6, "placeholder", Placeholder);
        builder.AddAttribute(7, "disabled", Disabled);
        builder.AddAttribute(8, "readonly", Readonly);
        // Bound to oninput rather than onchange, so the value updates on every keystroke instead
        // of when the field loses focus.
        builder.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this,
            EventCallback.Factory.CreateBinder<string>(this, value => CurrentValueAsString = value, CurrentValueAsString)));
        builder.CloseElement();
    }

    protected override bool TryParseValueFromString(string? value, out string result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        // Any string is accepted and no message is produced, so this input never reports a parse
        // failure of its own.
        result = value!;
        validationErrorMessage = null;
        return true;
    }
}
