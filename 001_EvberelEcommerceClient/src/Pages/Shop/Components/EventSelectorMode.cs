namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

/// <summary>
/// Selector: an event card that can be clicked to pick it. Summary: a read-only view of what was
/// picked. Edit: the event selector opened for changing the pick.
/// </summary>
public enum EventSelectorMode
{
    Selector,
    Summary,
    Edit,
}
