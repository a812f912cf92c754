/*
 * CanContinueToPayment is true when Errors, which starts as an empty list, holds nothing.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class CheckoutValidationInfo
    {
        public BasketInfo BasketInfo { get; set; }
        public bool CanContinueToPayment => !Errors.Any();
        public List<CheckoutValidationError> Errors { get; set; } = new();
    }
}
