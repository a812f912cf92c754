/*
 * Holds one basket reservation: the event and core product it refers to, ChartId, the reserved
 * quantity and an optional UTC expiry time.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class Reservation
{
	public int EventId { get; set; }
    public int CoreProductId { get; set; }
    public string CoreProductName { get; set; }
	public int? EventSeriesId { get; set; }
    public string EventName { get; set; }
    public DateTime? EventStartTime { get; set; }
    public DateTime? EventEndTime { get; set; }
    public int ChartId { get; set; }
	public int ReservationId { get; set; }
	public DateTime? ExpiresAtUtc { get; set; }
	public int ReservedQuantity { get; set; }
	/// <summary>
	/// The Previous fields hold an earlier reservation and its event. PreviousReservationId is
	/// nullable, but PreviousEventId defaults to 0 when unset, so 0 rather than null marks "none".
	/// </summary>
	public int? PreviousReservationId { get; set; }
	public int PreviousEventId { get; set; }
    public string PreviousEventName { get; set; }
    public DateTime? PreviousEventStartTime { get; set; }
    public DateTime? PreviousEventEndTime { get; set; }
}
