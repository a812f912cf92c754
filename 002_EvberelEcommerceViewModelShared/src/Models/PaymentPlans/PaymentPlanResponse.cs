namespace Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

/// <summary>
/// A payment plan worked out for a line amount. "BaseAndInclusive" amounts include inclusive tax;
/// the Has...AdditiveTax flags tell whether tax is added on top of them. SurchargeRate is a
/// percentage and null when no card surcharge applies.
/// </summary>
public class PaymentPlanResponse
{
    public int PaymentPlanId { get; set; }
    public string PaymentPlanName { get; set; }
    public decimal AdminFeeBaseAndInclusive { get; set; }
    public bool HasAdminFeeAdditiveTax { get; set; }
    public decimal DepositBaseAndInclusive { get; set; }
    public bool HasDepositAdditiveTax { get; set; }
    public decimal? SurchargeRate { get; set; }
    public decimal FutureInstallmentsSurchargeTotalBaseAndInclusive { get; set; }
    public bool HasFutureInstallmentsSurchargeTotalAdditiveTax { get; set; }
    public List<PaymentPlanInstallmentResponse> Installments { get; set; } = new();
}
