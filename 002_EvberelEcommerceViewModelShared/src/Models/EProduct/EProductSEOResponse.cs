/*
 * The page title, description, keywords and page name used for a product's SEO.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

public class EProductSEOResponse
{
    public string Title { get; set; }
    public string Description { get; set; }
    public string Keywords { get; set; }
    public string SEOFriendlyPageName { get; set; }
}
