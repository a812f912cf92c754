using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;

namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// One payment-plan instalment of the signed-in guest or an associate. IsPayee tells whether the
/// signed-in guest pays it.
/// </summary>
public class GuestPaymentPlanInfo
{
    public int Id { get; set; }
    public DateTime DueDate { get; set; }
    public decimal? Amount { get; set; }
    public InstallmentStatus Status { get; set; }
    public string GuestName { get; set; }
    public string ProductDescription { get; set; }
    public string PaymentPlan { get; set; }
    public string MaskedCardNumber { get; set; }
    public bool IsPayee { get; set; }
}
