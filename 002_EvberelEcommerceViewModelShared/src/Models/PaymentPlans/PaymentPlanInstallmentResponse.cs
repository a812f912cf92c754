namespace Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

/// <summary>
/// One instalment of a payment plan; DueNow marks the instalment taken at checkout.
/// </summary>
public class PaymentPlanInstallmentResponse
{
    public DateTime InstallmentDate { get; set; }
    public decimal BaseAndInclusiveTaxAmount { get; set; }
    public bool HasAdditiveTax { get; set; }
    public bool DueNow { get; set; }
}
