using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

/// <summary>
/// Moves the chosen instalments to a new card of the provider ProviderKind.
/// </summary>
public class ChangeCardForSelectedInstalmentsRequest
{
    public List<int> InstallmentIds { get; set; } = new();
    public string ProviderKind { get; set; }
    public CreditCardDetails CreditCardDetails { get; set; }
    public GuestBillingAddressRequest BillingAddressRequest { get; set; }
}
