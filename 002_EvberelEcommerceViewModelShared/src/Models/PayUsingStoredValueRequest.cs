/*
 * Amount to take from stored value for a payment.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class PayUsingStoredValueRequest
    {
        public decimal Amount { get; set; }
    }
}
