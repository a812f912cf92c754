using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Payment;

/// <summary>
/// Asks the server to take payment for the basket, or for a stored value top-up order when
/// StoredValueTopUp is set (OrderId names the staged order). Which of the other fields are set
/// depends on the payment provider.
/// </summary>
public class CapturePaymentRequest
{
    public PaymentType PaymentType { get; set; }
    public string OrderId { get; set; }
    public bool StoredValueTopUp { get; set; }
    public bool Anonymous { get; set; }
    public PayAnonymouslyRequest PayAnonymouslyRequest { get; set; }
    public CreditCardDetails CreditCardDetails { get; set; }
    public AfterpayGuestProfile AfterpayGuestProfile { get; set; }
}
