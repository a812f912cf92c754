using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// A counter with minus and plus buttons that moves by StepAmount and starts at Min (or 0). A
/// button is disabled when its step would leave Min..Max.
/// </summary>
public partial class QuantityStepper : ComponentBase
{
    [Parameter]
    public decimal? Min { get; set; }

    [Parameter]
    public decimal? Max { get; set; }

    [Parameter]
    public decimal StepAmount { get; set; } = 1M;

    private decimal _value;
    private bool _initialised;

    private bool _canDecrement => !Min.HasValue || _value - StepAmount >= Min.Value;
    private bool _canIncrement => !Max.HasValue || _value + StepAmount <= Max.Value;

    protected override void OnParametersSet()
    {
        if (!_initialised)
        {
            _value = Min ?? 0M;
            _initialised = true;
        }

        // Limits can change after the first render; keep the count inside them.
        if (Min.HasValue && _value < Min.Value)
            _value = Min.Value;
        if (Max.HasValue && _value > Max.Value)
            _value = Max.Value;
    }

    private void Decrement()
    {
        if (_canDecrement)
            _value -= StepAmount;
    }

    private void Increment()
    {
        if (_canIncrement)
            _value += StepAmount;
    }
}
