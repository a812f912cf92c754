using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;

/// <summary>
/// A code field with one action button beside it (e.g. apply, or remove while a code is applied
/// and the field is read-only). The button stays disabled until there is a code.
/// </summary>
public partial class PromoCode : ComponentBase
{
    [Parameter]
    public string? Value { get; set; }

    /// <summary>
    /// Raised on every keystroke, so the host has the typed code when the button is clicked.
    /// </summary>
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public string? PlaceHolder { get; set; }

    [Parameter]
    public string? ButtonText { get; set; }

    [Parameter]
    public EventCallback<MouseEventArgs> OnClick { get; set; }

    [Parameter]
    public bool Readonly { get; set; }

    private async Task HandleInput(ChangeEventArgs e)
    {
        Value = e.Value?.ToString();
        await ValueChanged.InvokeAsync(Value);
    }
}
