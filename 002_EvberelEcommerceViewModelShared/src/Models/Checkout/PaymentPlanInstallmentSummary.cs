/*
 * One instalment's date and amount, with a flag saying whether a surcharge applies.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

public class PaymentPlanInstallmentSummary
{
    public DateTime InstallmentDate { get; set; }
    public decimal AmountWithSurcharge { get; set; }
    public bool HasSurcharge { get; set; }
}
