/*
 * Holds two string filters for payment plans: status and masked card.
 */
namespace Evberel.Ecommerce.Client.Pages.Account
{
    public class PaymentPlanFiltersRequest
    {
        public string Status { get; set; }

        public string MaskedCard { get; set; }
    }
}
