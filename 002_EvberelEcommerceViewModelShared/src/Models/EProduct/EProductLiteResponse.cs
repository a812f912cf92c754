namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// A product without its variants, for stamps, carousels and category listings.
/// </summary>
public class EProductLiteResponse : EProductBaseResponse
{
    public string SmallImageUrl { get; set; }
    public bool Unavailable { get; set; }
    public List<ECategoryProductInfo> ECategoryProductInfos { get; set; } = new();
    public List<EProductAttributeInfo> ProductAttributes { get; set; } = new();
}
