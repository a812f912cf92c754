/*
 * Holds the fields shared by guest basket requests for one product variant: quantity, guest
 * references, and optional payment plan, rental package and add-on lines. The event series,
 * package, passes and transport requests inherit it.
 */
using System;
using System.Collections.Generic;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class BaseGuestProductBasketRequest
    {
        public int EProductId { get; set;}
        
        public Guid GuestReference { get; set;}
        
        public int? CoreGuestId { get; set;}

        public int EProductVariantId { get; set;}

        public int Quantity { get; set;}

        public int? PaymentPlanId { get; set; }

        public int? RentalPackageId { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null unless a caller sets it.
        /// </summary>
        public List<AddonProductInfo> Addons { get; set; }
    }
}
