using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order;

/// <summary>
/// Full view of one placed order (account order details and guest services). The lists start
/// empty, so an order without guests, lines, payments or taxes enumerates cleanly.
/// </summary>
public class OrderInfo
{
    /// <summary>
    /// The order's id, which guest services' order actions take.
    /// </summary>
    public int Id { get; set; }
    public string OrderReference { get; set; }
    public string ExternalOrderReference { get; set; }
    public DateTimeOffset? Placed { get; set; }
    public string Channel { get; set; }
    public string ContactEmail { get; set; }
    public string LeadGuestLabel { get; set; }
    public string LeadGuestFirstName { get; set; }
    public string LeadGuestLastName { get; set; }
    /// <summary>
    /// May be null when the order has no billing address.
    /// </summary>
    public OrderBillingAddressInfo BillingAddress { get; set; }
    public bool HidePricing { get; set; }
    public bool HasPaymentPlans { get; set; }

    public List<OrderGuestInfo> Guests { get; set; } = new();
    public List<OrderLineInfo> TicketLines { get; set; } = new();
    public List<OrderLineInfo> ExtraLines { get; set; } = new();
    public List<OrderPaymentInfo> Payments { get; set; } = new();

    public decimal Subtotal { get; set; }
    public decimal TotalSavings { get; set; }
    public decimal Tax { get; set; }
    public List<TaxInfo> AddedTaxInfos { get; set; } = new();
    public List<TaxInfo> IncludedTaxInfos { get; set; } = new();
    /// <summary>
    /// Card surcharge on the order; SurchargeRate is a percentage, e.g. 1.5 for 1.5%.
    /// </summary>
    public decimal SurchargeAmount { get; set; }
    public decimal SurchargeRate { get; set; }
    public decimal? PaymentPlanSurchargeTotal { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal? TotalPaid { get; set; }
    public decimal? TotalDue { get; set; }
}
