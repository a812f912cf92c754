namespace Evberel.Ecommerce.Client.Shared.Models;

/// <summary>
/// How an event slot stands against the events already chosen for other products: not chosen,
/// this very event chosen, or overlapping another chosen event.
/// </summary>
public enum EventSelectorStates
{
    UnSelected,
    Selected,
    Clash,
}
