// Stand-in for the maker's framework (TraderX.Core): the editor used for a layout-component property's value.
namespace TraderX.Core.ContentManagement.Shared.Services.Render;

public enum PropertyValueType
{
    String,
    ShortString,
    Text,
    Full,
    Bool,
    Checkbox,
    Object
}
