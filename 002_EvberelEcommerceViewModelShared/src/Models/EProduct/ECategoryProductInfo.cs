namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// A category a product belongs to; DisplayOrder is the product's place within that category.
/// </summary>
public class ECategoryProductInfo
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int DisplayOrder { get; set; }
}
