/*
 * Wraps a single decimal payment amount in its own object.
 */
namespace Evberel.Ecommerce.Client.Shared.Models;

public class PaymentAmount
{
    public decimal Amount { get; set; }
}
