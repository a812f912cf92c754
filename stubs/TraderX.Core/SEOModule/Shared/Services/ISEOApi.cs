// Stand-in for the maker's framework (TraderX.Core): asks the server for a page's SEO.
using TraderX.Core.SEOModule.Shared.Models;

namespace TraderX.Core.SEOModule.Shared.Services;

public interface ISEOApi
{
    /// <summary>
    /// The SEO of a scope, e.g. "Index"; name narrows it to one item, e.g. a product id.
    /// </summary>
    Task<SEOResponse> GetSEO(string scope, string name);
}
