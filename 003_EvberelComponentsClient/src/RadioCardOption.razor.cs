using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// One choice inside a RadioCard. The card decides whether the option is selected and is told
/// when the user picks it.
/// </summary>
public partial class RadioCardOption<TOption> : ComponentBase
{
    [CascadingParameter]
    public RadioCard<TOption>? Parent { get; set; }

    /// <summary>
    /// The value handed to the card's OptionSelected when this option is picked.
    /// </summary>
    [Parameter]
    public TOption Value { get; set; } = default!;

    /// <summary>
    /// The other name callers use for Value; setting either sets the option's value.
    /// </summary>
    [Parameter]
    public TOption Property { get => Value; set => Value = value; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Leading content, usually an Icon and its label.
    /// </summary>
    [Parameter]
    public RenderFragment? Icon { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Written as data-testid for UI tests.
    /// </summary>
    [Parameter]
    public string? TestId { get; set; }

    private bool _isSelected => Parent?.IsItemSelected(Value) ?? false;

    private string _class => string.Join(' ', new[]
    {
        _isSelected ? "radio-card-option--selected" : "",
        Disabled ? "radio-card-option--disabled" : ""
    }.Where(c => c.Length > 0));

    private void HandleChange(ChangeEventArgs _)
    {
        if (!Disabled)
            Parent?.SelectOption(Value);
    }
}
