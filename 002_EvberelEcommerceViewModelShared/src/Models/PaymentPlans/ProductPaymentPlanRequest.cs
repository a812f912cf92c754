namespace Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

/// <summary>
/// Asks for one payment plan worked out for a product line amount.
/// </summary>
public class ProductPaymentPlanRequest
{
    public int ProductId { get; set; }
    public int VariantId { get; set; }
    public int PaymentPlanId { get; set; }
    public decimal LineAmount { get; set; }
    public int Quantity { get; set; }
}
