using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// A progress bar of numbered steps. The StepperStep children register themselves in the order
/// they initialise and render nothing; the stepper draws them. Steps before the one whose Key is
/// ActiveKey count as done.
/// </summary>
public partial class Stepper : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Key of the current step; a key no step has leaves every step not started.
    /// </summary>
    [Parameter]
    public string? ActiveKey { get; set; }

    /// <summary>
    /// Shows the label of the active step only.
    /// </summary>
    [Parameter]
    public bool Compact { get; set; }

    private readonly List<StepperStep> _steps = new();

    private int _activeIndex => _steps.FindIndex(s => s.Key == ActiveKey);

    internal void AddStep(StepperStep step)
    {
        _steps.Add(step);
        // Steps register after the stepper has rendered, so draw again to show the new step.
        StateHasChanged();
    }

    /// <summary>
    /// A step is a link when it has an Href, is not disabled and is not the current step.
    /// </summary>
    private bool IsLinked(int index, StepperStep step) =>
        !string.IsNullOrWhiteSpace(step.Href) && !step.Disabled && index != _activeIndex;

    private string StepClass(int index, StepperStep step)
    {
        var classes = new List<string>();
        var active = _activeIndex;

        if (index == active)
            classes.Add("stepper__step--active");
        else if (index < active)
            classes.Add("stepper__step--complete");

        if (step.Disabled)
            classes.Add("stepper__step--disabled");

        return string.Join(' ', classes);
    }
}
