// Stand-in for the maker's framework (TraderX.Core): describes one editable property of a layout component.
namespace TraderX.Core.ContentManagement.Shared.Services.Render;

public class ComponentProperty
{
    /// <summary>
    /// The key of the value in the component's model JSON.
    /// </summary>
    public string Name { get; set; }

    public PropertyType Type { get; set; }

    public PropertyValueType ValueType { get; set; }

    /// <summary>
    /// The members of an Object or Collection property.
    /// </summary>
    public List<ComponentProperty> Properties { get; set; }

    /// <summary>
    /// Editor hints, e.g. "textarea" or "ImageBrowser".
    /// </summary>
    public Dictionary<string, string> Attributes { get; set; }

    /// <summary>
    /// The choices of a pick-list property: label to value.
    /// </summary>
    public Dictionary<object, object> Values { get; set; }

    /// <summary>
    /// The label of one item of a repeated property.
    /// </summary>
    public string ArrayItemName { get; set; }
}
