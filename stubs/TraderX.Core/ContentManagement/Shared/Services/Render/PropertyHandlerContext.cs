// Stand-in for the maker's framework (TraderX.Core): where a layout component's model is being prepared.
namespace TraderX.Core.ContentManagement.Shared.Services.Render;

public class PropertyHandlerContext
{
    /// <summary>
    /// The TraderLayout or ContentSlot scope.
    /// </summary>
    public string Scope { get; init; }

    /// <summary>
    /// The ContentSlot's DataSource; null for a TraderLayout.
    /// </summary>
    public string DataSource { get; init; }

    /// <summary>
    /// The registered instance of the component the model is for (its Name and Schema).
    /// </summary>
    public ILayoutComponent Component { get; init; }
}
