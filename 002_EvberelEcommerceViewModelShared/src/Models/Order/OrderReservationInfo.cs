using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order;

/// <summary>
/// An event reservation on an order line. When ReservationUpdated is set, the Updated* members
/// describe the event it was moved to.
/// </summary>
public class OrderReservationInfo
{
    public int ReservationId { get; set; }
    public int CoreProductId { get; set; }
    public int EventId { get; set; }
    public string EventName { get; set; }
    public DateTime? EventStartTime { get; set; }
    public DateTime? EventEndTime { get; set; }
    public int? EventSeriesId { get; set; }
    public string RelatedEProductName { get; set; }
    public bool IsTieredPriceProduct { get; set; }
    public List<AttributeResponse> EProductEventAttributes { get; set; } = new();

    public bool CanReschedule { get; set; }
    public bool AllowReschedule { get; set; }

    public bool ReservationUpdated { get; set; }
    public string UpdatedEventName { get; set; }
    public DateTime? UpdatedEventStartTime { get; set; }
}
