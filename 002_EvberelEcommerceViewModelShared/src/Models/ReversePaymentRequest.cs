/*
 * Identifies by id the payment to be reversed.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class ReversePaymentRequest
    {
        public string PaymentId { get; set; }
    }
}
