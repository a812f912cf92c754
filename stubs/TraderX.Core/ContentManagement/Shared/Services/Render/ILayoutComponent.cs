// Stand-in for the maker's framework (TraderX.Core): a component that content management can place in a layout or slot.
using Microsoft.AspNetCore.Components;

namespace TraderX.Core.ContentManagement.Shared.Services.Render;

/// <summary>
/// Registered in DI as ILayoutComponent. TraderLayout and ContentSlot render it by its Name and hand
/// it its property values as JSON in a [Parameter] string Model, which every implementation declares.
/// </summary>
public interface ILayoutComponent : IComponent
{
    /// <summary>
    /// The name the server uses to place this component.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// The data source that supplies the model: the IDataSourcePropertyHandler and
    /// IRenderPropertyHandler with this Schema prepare it before render. Null or empty: the stored
    /// values are the model.
    /// </summary>
    string Schema { get; }

    /// <summary>
    /// The editable properties, as a content editor offers them.
    /// </summary>
    Task<List<ComponentProperty>> GetProperties();
}
