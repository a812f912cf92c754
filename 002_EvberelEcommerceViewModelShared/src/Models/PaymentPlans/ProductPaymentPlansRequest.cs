namespace Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

/// <summary>
/// Asks for the payment plans offered for a product, or for one of its add-ons when AddonId is set.
/// </summary>
public class ProductPaymentPlansRequest
{
    public int ProductId { get; set; }
    public int VariantId { get; set; }
    public int? AddonId { get; set; }
    public decimal LineAmount { get; set; }
    public int Quantity { get; set; }
}
