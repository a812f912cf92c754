/*
 * Carries the customer profile for an Afterpay payment.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class PayUsingAfterpayRequest
    {
        public SimpleGuestProfile Customer { get; set; }
    }
}
