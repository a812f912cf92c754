/*
 * Request body carrying the new payment type as a plain integer.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class ChangePaymentTypeRequest
    {
        public int PaymentType { get; set; }
    }
}
