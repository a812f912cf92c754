/*
 * Groups the reservations on an order line under one guest's id and display name.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;

public class GuestLineReservationsInfo
{
    public int? GuestId { get; set; }
    public string GuestName { get; set; }
    public List<OrderReservationInfo> Reservations { get; set; }
}
