using Evberel.Core.Constants;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// A product with its variants, as shown on the product overview page.
/// </summary>
public class EProductResponse : EProductBaseResponse
{
    public EProductType Type { get; set; }
    public string Overview { get; set; }
    public string AfterPayBreakdown { get; set; }
    public EProductSEOResponse ProductSeo { get; set; }
    public List<EProductVariantResponse> EProductVariantInfos { get; set; } = new();
    /// <summary>
    /// Attributes the shopper can filter the product's events by.
    /// </summary>
    public List<AttributeResponse> AvailableEventFilterAttributes { get; set; } = new();
}
