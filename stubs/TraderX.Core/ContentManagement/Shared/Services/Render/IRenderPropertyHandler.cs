// Stand-in for the maker's framework (TraderX.Core): adjusts a layout component's model just before render.
namespace TraderX.Core.ContentManagement.Shared.Services.Render;

/// <summary>
/// Registered in DI as IRenderPropertyHandler. Runs after the data-source handlers, for every placed
/// component whose ILayoutComponent.Schema equals Schema (ignoring case).
/// </summary>
public interface IRenderPropertyHandler
{
    string Schema { get; }

    /// <summary>
    /// Returns the model JSON to render in place of the given one.
    /// </summary>
    Task<string> Render(string value, PropertyHandlerContext context);
}
