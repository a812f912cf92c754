using System.Globalization;
using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// A quantity field with minus and plus steppers. A step or typed value outside Min..Max is not
/// taken: the value stays at (or is clamped to) the limit and ValueExceeded reports which limit
/// was hit, so the host can explain it.
/// </summary>
public partial class QuantityEditor : ComponentBase
{
    public enum EditorSize
    {
        Default,
        Small
    }

    [Parameter]
    public decimal Value { get; set; }

    [Parameter]
    public EventCallback<decimal> ValueChanged { get; set; }

    /// <summary>
    /// Lowest quantity; without it the quantity still cannot go below 0.
    /// </summary>
    [Parameter]
    public decimal? Min { get; set; }

    /// <summary>
    /// Highest quantity; without it there is no upper limit.
    /// </summary>
    [Parameter]
    public decimal? Max { get; set; }

    [Parameter]
    public decimal StepAmount { get; set; } = 1M;

    [Parameter]
    public EventCallback<QuantityExceededEvent> ValueExceeded { get; set; }

    /// <summary>
    /// Lets the minus step go from Min straight to 0, i.e. drop the item, when Min is a minimum
    /// purchase and any smaller positive quantity is not allowed.
    /// </summary>
    [Parameter]
    public bool CanDecrementBelowMinPurchaseLimit { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Hides the minus and plus buttons and makes the field read-only, leaving the quantity on show.
    /// </summary>
    [Parameter]
    public bool HideSteppers { get; set; }

    /// <summary>
    /// Fully rounded ends.
    /// </summary>
    [Parameter]
    public bool Pill { get; set; }

    [Parameter]
    public EditorSize Size { get; set; } = EditorSize.Default;

    /// <summary>
    /// Shown after the number, e.g. "Kg".
    /// </summary>
    [Parameter]
    public string? Unit { get; set; }

    [Parameter]
    public string? Class { get; set; }

    private decimal _lowerLimit => Min ?? 0M;

    // Changed to rebuild the input when the text the user typed is replaced by a value equal to
    // the one already rendered, which a plain re-render would leave on screen.
    private int _inputVersion;

    private int _iconSize => Size == EditorSize.Small ? 10 : 14;

    private string _class => string.Join(' ', new[]
    {
        Size == EditorSize.Small ? "quantity-editor--small" : "",
        Pill ? "quantity-editor--pill" : "",
        Disabled ? "quantity-editor--disabled" : "",
        Class ?? ""
    }.Where(c => c.Length > 0));

    private async Task Increment()
    {
        var next = Value + StepAmount;
        if (Max.HasValue && next > Max.Value)
        {
            await ValueExceeded.InvokeAsync(QuantityExceededEvent.Above);
            return;
        }

        await SetValue(next);
    }

    private async Task Decrement()
    {
        var next = Value - StepAmount;
        if (next < _lowerLimit)
        {
            if (CanDecrementBelowMinPurchaseLimit && Value > 0M)
            {
                await SetValue(0M);
                return;
            }

            await ValueExceeded.InvokeAsync(QuantityExceededEvent.Below);
            return;
        }

        await SetValue(next);
    }

    private async Task HandleInput(ChangeEventArgs e)
    {
        // A number input always reports an invariant decimal string, or "" when it cannot parse
        // what was typed; then the last valid value is shown again.
        if (!decimal.TryParse(e.Value?.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out var typed))
        {
            _inputVersion++;
            return;
        }

        if (Max.HasValue && typed > Max.Value)
        {
            _inputVersion++;
            await SetValue(Max.Value);
            await ValueExceeded.InvokeAsync(QuantityExceededEvent.Above);
            return;
        }

        if (typed < _lowerLimit && !(CanDecrementBelowMinPurchaseLimit && typed == 0M))
        {
            _inputVersion++;
            await SetValue(_lowerLimit);
            await ValueExceeded.InvokeAsync(QuantityExceededEvent.Below);
            return;
        }

        await SetValue(typed);
    }

    private async Task SetValue(decimal value)
    {
        Value = value;
        await ValueChanged.InvokeAsync(value);
    }

    private static string? FormatValue(decimal? value) => value?.ToString("0.############", CultureInfo.InvariantCulture);
}
