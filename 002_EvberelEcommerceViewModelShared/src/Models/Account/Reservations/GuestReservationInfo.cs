/*
 * Describes one reservation for account display. It covers the event with its id, times,
 * description and series, and the product, variant, addon or extra it came from. It also carries
 * the order line it sits on and the guest it belongs to. Times are DateTimeOffset values, so the
 * offset travels with each time.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;

public class GuestReservationInfo
{
    public int Id { get; set; }
    public int CoreProductId { get; set; }
    public int ProductQuantity { get; set; }
    public string OrderLineId { get; set; }
    public int EventId { get; set; }
    public DateTimeOffset EventStartTime { get; set; }
    public DateTimeOffset EventEndTime { get; set; }
    public string EventDescription { get; set; }
    public string RelatedEProductName { get; set; }
    public string EProductConfirmationText { get; set; }
    /// <summary>
    /// Starts as an empty list, so readers can enumerate attributes without a null check unless a
    /// caller assigns null.
    /// </summary>
    public List<AttributeResponse> EProductEventAttributes { get; set; } = new();
    public string Locator { get; set; }
    public int? EventSeriesId { get; set; }
    public string EventSeriesName { get; set; }
    public bool CanReschedule { get; set; }
    public bool AllowReschedule { get; set; }
    public int? EProductId { get; set; }
	public int? EProductVariantId { get; set; }
	public int? EProductAddonId { get; set; }
    public int? EExtraId { get; set; }
    public int? GuestId { get; set; }
    public bool? IsTransportation { get; set; }
    public CoreOrderLineInfo CoreOrderLineInfo { get; set; }
}
