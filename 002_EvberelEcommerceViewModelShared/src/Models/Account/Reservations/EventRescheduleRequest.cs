/*
 * Asks to move one reservation on an order line to a different event, optionally for a specific
 * guest.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;

public class EventRescheduleRequest
{
    public string OrderReference { get; set; }
    public string OrderLineId { get; set; }
    public int ReservationIdToReschedule { get; set; }
    public int NewEventId { get; set; }
    public int? GuestId { get; set; }
}
