// Stand-in for the shop's database behind its server: the shape of a user's orders and vouchers in the seed file shopdata.json.
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;

namespace Evberel.Ecommerce.Server;

public partial class UserData
{
    /// <summary>
    /// The user's orders; their lines are also the products the user holds.
    /// </summary>
    public List<OrderData> Orders { get; set; } = new();
    public List<VoucherData> Vouchers { get; set; } = new();
}

/// <summary>
/// A placed order. Its days are counted from the day the server starts, like the events'.
/// </summary>
public class OrderData
{
    public string Reference { get; set; }
    public int PlacedDayOffset { get; set; }
    public string Channel { get; set; }
    public Status Status { get; set; }
    public List<OrderLineData> Lines { get; set; } = new();
    public List<PaymentData> Payments { get; set; } = new();
    /// <summary>
    /// The promo code's discount taken off the order's total.
    /// </summary>
    public decimal Discount { get; set; }
}

/// <summary>
/// One line of an order: a quantity of a catalogue variant (or of a checkout extra), priced from
/// the catalogue unless it keeps what it cost.
/// </summary>
public class OrderLineData
{
    public string LineId { get; set; }
    public int ProductId { get; set; }
    public int VariantId { get; set; }
    public int? ExtraId { get; set; }
    public int Quantity { get; set; }
    /// <summary>
    /// What the line cost when it was placed here (a session's tier price, an extra's amount).
    /// </summary>
    public decimal? LineTotal { get; set; }
    /// <summary>
    /// The guest the line was bought for; a line without one is a plain ticket or extra.
    /// </summary>
    public string Guest { get; set; }
    public int? FixedStartDayOffset { get; set; }
    public int? PaymentPlanId { get; set; }
    /// <summary>
    /// How many days the product can be used from its start; none for a product that does not expire.
    /// </summary>
    public int? ValidDays { get; set; }
    /// <summary>
    /// On how many days the product has been scanned at a lift or desk.
    /// </summary>
    public int? ScanDays { get; set; }
    public List<ReservationData> Reservations { get; set; } = new();
}

/// <summary>
/// A booking of one of the catalogue's events for the line's quantity; it is counted in the event's sold places.
/// </summary>
public class ReservationData
{
    public int Id { get; set; }
    public int EventId { get; set; }
}

public class PaymentData
{
    public string Type { get; set; }
    public decimal Amount { get; set; }
    public int DayOffset { get; set; }
}

/// <summary>
/// A voucher; it is past once redeemed or expired.
/// </summary>
public class VoucherData
{
    public string Code { get; set; }
    public string Description { get; set; }
    public int IssuedDayOffset { get; set; }
    public int? StartDayOffset { get; set; }
    public int? ExpiryDayOffset { get; set; }
    public int? RemainingUses { get; set; }
    public decimal? RemainingValue { get; set; }
    public int? RedeemedDayOffset { get; set; }
}
