/*
 * Reservation slot on an order line, with event and reservation ids and start and end times.
 */
using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class OrderLineReservation
    {
        public int EventId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int ReservationId { get; set; }
    }
}
