using Evberel.Core.Constants;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;

/// <summary>
/// Stages a top-up order of Amount onto the guest's stored value, to be paid with PaymentType.
/// </summary>
public class StageStoredValueRequest
{
    public int GuestId { get; set; }
    public decimal Amount { get; set; }
    public GuestBillingAddressRequest BillingAddressRequest { get; set; }
    public PaymentType PaymentType { get; set; }
}
