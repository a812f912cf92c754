// Stand-in for the maker's framework (TraderX.Core): one meta tag of a page's SEO.
namespace TraderX.Core.SEOModule.Shared.Models;

public class SEOMetaTag
{
    /// <summary>
    /// The name attribute, e.g. "description"; or null when Property is set.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The property attribute, e.g. "og:title"; or null when Name is set.
    /// </summary>
    public string Property { get; set; }

    public string Content { get; set; }
}
