/*
 * Reports whether the payment of one installment, identified by its id, succeeded, along with any
 * error text.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Account.PaymentPlans;

public class PayInstallmentsResponse
{
	public int InstallmentId { get; set; }
	public bool Success { get; set; }
	public string Error { get; set; }
}
