namespace Evberel.Ecommerce.ViewModel.Shared.Services;

/// <summary>
/// A Google Analytics (gtag) event: EventType is the gtag command (e.g. "event"), EventName the
/// event name (e.g. "add_to_cart") and Value its parameters. The whole object is passed to the
/// gtag script.
/// </summary>
public abstract class GoogleAnalyticEvent
{
    public abstract string EventType { get; }
    public abstract string EventName { get; }
    public abstract Dictionary<string, object> Value { get; }
}
