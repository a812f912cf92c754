// Stand-in for the maker's framework (TraderX.Core): the title and meta tags the server holds for an SEO scope.
namespace TraderX.Core.SEOModule.Shared.Models;

public class SEOResponse
{
    /// <summary>
    /// The document title; null leaves the page's own title.
    /// </summary>
    public string Title { get; set; }

    public List<SEOMetaTag> MetaTags { get; set; } = new();
}
