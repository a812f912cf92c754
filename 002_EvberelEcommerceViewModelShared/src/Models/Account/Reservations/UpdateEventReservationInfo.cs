/*
 * Carries the order id that comes back from an event reservation update.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;

public class UpdateEventReservationInfo
{
    public string OrderId { get; set; }
}
