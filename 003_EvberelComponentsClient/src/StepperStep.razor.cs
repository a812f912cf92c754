/*
 * Describes one stepper step (label, key, optional link, disabled flag) and registers itself with
 * the cascading Stepper when it is initialized.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

public partial class StepperStep : ComponentBase
{
    [CascadingParameter]
    public Stepper? Stepper { get; set; }

    [Parameter]
    public string? Label { get; set; }

    [Parameter]
    [EditorRequired]
    public string Key { get; set; } = null!;

    [Parameter]
    public string? Href { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    protected override void OnInitialized()
    {
        // Stepper is dereferenced without a check, so the step must be placed inside a Stepper
        // that cascades itself.
        Stepper!.AddStep(this);

        base.OnInitialized();
    }
}
