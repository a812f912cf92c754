// Stand-in for the maker's framework (TraderX.Core): names the SEO scope of a page.
namespace TraderX.Core.SEOModule.Shared.Helpers;

/// <summary>
/// An SEORenderer given no Scope uses the SEOHint of the routed page.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class SEOHintAttribute : Attribute
{
    public SEOHintAttribute(string scope)
    {
        Scope = scope;
    }

    public string Scope { get; }
}
