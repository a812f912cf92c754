// Stand-in for the maker's framework (TraderX.Core): the kind of an editable layout-component property.
namespace TraderX.Core.ContentManagement.Shared.Services.Render;

public enum PropertyType
{
    Common,
    String,
    Text,
    Value,
    Object,
    Collection
}
