/*
 * Models a ticket basket request that does not inherit the shared guest base and has no guest
 * fields. It carries a product id, one ticket line and add-on lines, and the ticket line holds the
 * variant, the quantity and the optional event, payment plan, rental package and fixed start date.
 */
using System;
using System.Collections.Generic;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class TicketsBasketRequest
    {
        public int EProductId { get; set; }

        public TicketsRequestProductInfo Ticket { get; set; }
        
        public List<AddonProductInfo> Addons { get; set; }
    }

    public class TicketsRequestProductInfo
    {
        public int VariantId { get; set;}

        public int Quantity { get; set;}

        public int? EventId { get; set; }

        public int? PaymentPlanId { get; set; }
        
        public bool IsFixedStartDate { get; set; }

        public DateTime? FixedStartDate { get; set; }

        public int? RentalPackageId { get; set; }
    }
}
