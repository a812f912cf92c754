/*
 * Carries a top-up for a guest with its amounts, payment type, billing address and location, plus
 * a result type with a success flag and error text.
 */
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.Client.Shared.Models;

public class TopUpRequest
{
    public decimal TopUpAmount { get; set; }
    public decimal? SurchargeAmount { get; set; }
    /// <summary>
    /// A null surcharge counts as zero, so 50 with no surcharge gives 50 and 50 with 2.50 gives
    /// 52.50.
    /// </summary>
    public decimal TotalCharge => TopUpAmount + (SurchargeAmount ?? 0);
    public int GuestId { get; set; }
    public PaymentType PaymentType { get; set; }
    public GuestBillingAddressRequest BillingAddressRequest { get; set; }
    public string Location { get; set; }
}

public class TopUpResult
{
    public bool Success { get; set; }
    public string Error { get; set; }
}
