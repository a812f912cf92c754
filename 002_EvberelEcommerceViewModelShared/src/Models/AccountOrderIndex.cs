/*
 * One order's summary for an account order list: locator, placement time, total and two display
 * flags.
 */
using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class AccountOrderIndex
    {
        public string Locator { get; set; }
        public DateTimeOffset? Placed { get; set; }
        public decimal? Total { get; set; }
        public bool HasReservations { get; set; }
        public bool HidePricing { get; set; }
    }
}
