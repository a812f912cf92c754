/*
 * Asks to move several reservations of one order line to another event series, optionally for a
 * single guest.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;

public class EventSeriesRescheduleRequest
{
    public CoreOrderLineInfo CoreOrderLineInfo { get; set; }
    public List<int> ReservationIdsToReschedule { get; set; }
    public int NewEventSeriesId { get; set; }
    public int? GuestId { get; set; }
}
