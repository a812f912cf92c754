using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// The shopper's basket: ticket lines, extras and the guests with their lines, plus the totals the
/// server worked out. All amounts are decimal.
/// </summary>
public class BasketInfo
{
    public string OrderReference { get; set; }
    public string PromoCode { get; set; }
    public string LeadGuestName { get; set; }
    public bool RequireLogin { get; set; }
    public bool HasWaivers { get; set; }
    public int TotalItems { get; set; }

    public BasketTicketInfo TicketInfo { get; set; } = new();
    public BasketExtraInfo ExtrasInfo { get; set; } = new();
    public List<BasketGuestInfo> GuestInfos { get; set; } = new();
    public List<PaymentPlanResponse> BasketPaymentPlans { get; set; } = new();
    public List<ValidationInfo> BasketWarnings { get; set; } = new();

    public decimal Subtotal { get; set; }
    public decimal Total { get; set; }
    public decimal Savings { get; set; }
    public decimal? TotalPaymentPlan { get; set; }
    public decimal BaseAndInclusiveTaxTotalDueNow { get; set; }
    public decimal BaseAndInclusiveTaxTotalPaymentPlan { get; set; }
    public decimal SurchargeRate { get; set; }
    public decimal FutureInstallmentsSurchargeFullAmount { get; set; }

    public bool HasGuests => GuestInfos != null && GuestInfos.Any();

    /// <summary>
    /// True when no ticket, extra or guest line is left; guests without lines do not count.
    /// </summary>
    public bool IsEmpty =>
        !(TicketInfo?.Lines?.Any() ?? false)
        && !(ExtrasInfo?.Lines?.Any() ?? false)
        && !(GuestInfos?.Any(g => g.Lines != null && g.Lines.Any()) ?? false);
}
