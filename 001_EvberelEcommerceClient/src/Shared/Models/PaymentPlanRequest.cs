/*
 * Identifies a product, variant, optional addon and quantity for a payment plan.
 */
namespace Evberel.Ecommerce.Client.Shared.Models;

public class PaymentPlanRequest
{
    public int ProductId { get; set; }
    public int VariantId { get; set; }
    public int? AddonId { get; set; }
    public int Quantity { get; set; }
    public string ProductName { get; set; }
}
