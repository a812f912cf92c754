/*
 * One payment recorded against an order, with its identifier, amount, description and PaymentType
 * from the core constants.
 */
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class PaymentInfo
    {
        public string Id { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public PaymentType PaymentType { get; set; }
    }
}
