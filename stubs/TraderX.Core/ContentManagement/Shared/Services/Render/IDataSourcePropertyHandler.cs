// Stand-in for the maker's framework (TraderX.Core): fetches the data a layout component shows.
namespace TraderX.Core.ContentManagement.Shared.Services.Render;

/// <summary>
/// Registered in DI as IDataSourcePropertyHandler. Runs first, for every placed component whose
/// ILayoutComponent.Schema equals Schema (ignoring case).
/// </summary>
public interface IDataSourcePropertyHandler
{
    string Schema { get; }

    /// <summary>
    /// Turns the stored value (the model JSON the server holds for the placement, may be null)
    /// into the model JSON the component renders, e.g. a product reference into the product.
    /// </summary>
    Task<string> GetData(string value, PropertyHandlerContext context);
}
