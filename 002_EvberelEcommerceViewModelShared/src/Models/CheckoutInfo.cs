/*
 * Holds the state of one checkout as a data object: basket, added and included taxes, guest
 * profiles and questionnaires, optional extras, payment methods and applied payments, stored-value
 * figures, payment-plan summaries and surcharge amounts. Every stored value is a plain settable
 * property, so other code fills and reads these totals and this class computes none of them.
 */
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class CheckoutInfo
{
  public BasketInfo BasketInfo { get; set; }
  public List<TaxInfo> AddedTaxInfos { get; set; }
  public List<TaxInfo> IncludedTaxInfos { get; set; }
  public List<GuestQuestionnaire> GuestQuestionnaires { get; set; }
  public List<SimpleGuestProfile> AllProfiles { get; set; }
  public SimpleGuestProfile LeadGuestProfile { get; set; }
  public List<EProductExtraResponse> OptionalExtras { get; set; }
  public List<PaymentType> AvailablePaymentMethods { get; set; }
  public List<PaymentInfo> AppliedPayments { get; set; }
  public decimal StoredValueBalance { get; set; }
  public decimal StoredValueTransactionBalance { get; set; }
  public bool DisplayStoredValueBalance { get; set; }
  public bool ShowGuestDetailsStep { get; set; }
  public List<PaymentPlanInstallmentSummary> PaymentPlanInstallmentSummaries { get; set; }
  public decimal SurchargeRate { get; set; }
  public decimal OrderTotalSurchargeAmountBaseAndInclusive { get; set; }
  public decimal OrderTotalWithSurcharge { get; set; }
  public decimal TotalToBePaidViaPaymentPlan { get; set; }
  public decimal OutstandingBalanceDueNow { get; set; }
  public PaymentType SelectedPaymentType { get; set; }
  public decimal DueNowSurchargeFullAmount { get; set; }
  public decimal PersistedDueNowSurchargeFullAmount { get; set; }
  public bool HasPendingWorldlinePayment { get; set; }
  /// <summary>
  /// The property pattern is false when LeadGuestProfile is null and false when its CoreGuestId
  /// equals 0, so a profile object with id 0 does not count as a lead guest; for example, id 42
  /// gives true.
  /// </summary>
  public bool HasLeadGuest => LeadGuestProfile is { CoreGuestId: not 0 };
}
