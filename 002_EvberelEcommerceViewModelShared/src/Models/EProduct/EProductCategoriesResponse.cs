namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// Every product category and every filter attribute of the shop.
/// </summary>
public class EProductCategoriesResponse
{
    public List<ECategoryResponse> Categories { get; set; } = new();
    public List<AttributeResponse> Attributes { get; set; } = new();
}
