namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// Asks for the line price of a variant, or of one of its add-ons when AddOnId is set.
/// </summary>
public class EProductPriceRequest
{
    public int EProductId { get; set; }
    public int VariantId { get; set; }
    public int? AddOnId { get; set; }
    public int Quantity { get; set; }
}
