/*
 * Groups one guest, identified by a Guid and an optional core guest id, with an alias, an age
 * range and that guest's placeholder product lines.
 */
using System;
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct
{
    public class PassesPlaceholderGuest
    {
        public Guid GuestId { get; set; }
        public int? CoreGuestId { get; set; }
        public string AliasName { get; set; }
        public string AgeRange { get; set; }
        /// <summary>
        /// Null until set, because it has no initializer.
        /// </summary>
        public List<PassesPlaceholderProduct> ProductList { get; set; }
    }
}
