/*
 * Adds an optional event id and a fixed start date choice to the shared guest basket fields.
 */
using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class PassesBasketRequest : BaseGuestProductBasketRequest
    {
        public int? EventId { get; set; }
        public bool IsFixedStartDate { get; set; }
        public DateTime? FixedStartDate { get; set; }
    }
}
