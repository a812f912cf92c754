/*
 * Identifies an order line, by order reference and line id, whose guest reservations are wanted.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;

public class GuestLineReservationsRequest
{
    public string OrderReference { get; set; }
    public string LineId { get; set; }
}
