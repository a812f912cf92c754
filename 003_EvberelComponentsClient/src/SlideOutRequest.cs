namespace Evberel.Components.Client;

/// <summary>
/// What EvberelSlideOutProvider shows in its side panel: the component, its parameters, whether the
/// page content moves aside on wide screens and whether navigating closes the panel.
/// </summary>
public readonly struct SlideOutRequest
{
    public SlideOutRequest(Type component, IDictionary<string, object> parameters = null, bool pushContent = true, bool dismissOnNavigation = false)
    {
        Component = component ?? throw new ArgumentNullException(nameof(component));
        Parameters = parameters;
        PushContent = pushContent;
        DismissOnNavigation = dismissOnNavigation;
    }

    public Type Component { get; }
    public IDictionary<string, object> Parameters { get; }
    public bool PushContent { get; }
    public bool DismissOnNavigation { get; }
}
