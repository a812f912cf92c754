/*
 * Reservation contract: read the reservations for an order line, and reschedule either a single
 * event or an event series. Both reschedule calls return UpdateEventReservationResponse.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account;

public interface IAccountReservationsApi
{
    Task<GuestReservationInfosResponse> GetReservationsForOrderLine(GuestOrderLineInfoRequest request);
    Task<UpdateEventReservationResponse> UpdateEventReservation(EventRescheduleRequest request);
    Task<UpdateEventReservationResponse> UpdateEventSeriesReservation(EventSeriesRescheduleRequest request);
}
