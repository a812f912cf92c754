// Stand-in for the maker's framework (TraderX.Core): one component placed in a layout or slot, as the server holds it.
namespace TraderX.Core.ContentManagement.Shared.Entities;

public class ComponentPlacement
{
    /// <summary>
    /// The ILayoutComponent.Name of the component; not used by a native ContentSlot, whose scope
    /// names the component type.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The stored property values: JSON text, or null.
    /// </summary>
    public string Model { get; set; }
}
