/*
 * Stored value top-up details: order id, top-up location and the credit card details to charge.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class StoredValueTopUpRequest
    {
        public string OrderId { get; set; }
        public string StoredValueTopUpLocation { get; set; }
        public CreditCardDetails CreditCardDetails { get; set; }
    }
}
