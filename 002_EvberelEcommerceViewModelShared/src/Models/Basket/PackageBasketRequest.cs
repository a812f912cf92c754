/*
 * Describes a package put in a guest basket. It inherits the shared guest fields and lists
 * component products, each with an optional event or event series id and an optional quantity.
 * ProductComponent repeats ComponentRequest's settable fields without the computed reservation
 * flag, and nothing here converts one into the other.
 */
using System;
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket
{
    public class ProductComponent
    {
        public int CoreProductId { get; set; }

        public string ProductName { get; set; }

        public int? EventId { get; set; }

        public int? EventSeriesId { get; set; }

        public int? Quantity { get; set; }

        public bool IsFixedStartDate { get; set; }

        public DateTime? FixedStartDate { get; set; }
    }

    public class PackageBasketRequest : BaseGuestProductBasketRequest
    {
        public IList<ComponentRequest> Components { get; set; }

        public bool IsFixedStartDate { get; set; }

        public DateTime? FixedStartDate { get; set; }
    }

    public class ComponentRequest
    {
        public int CoreProductId { get; set; }

        public string ProductName { get; set; }

        public int? EventId { get; set; }

        public int? EventSeriesId { get; set; }

        public int? Quantity { get; set; }

        /// <summary>
        /// True if either id is set. For example, EventId 5 with a null EventSeriesId gives true,
        /// and both null gives false.
        /// </summary>
        public bool IsReservation => EventId != null || EventSeriesId != null;

        public bool IsFixedStartDate { get; set; }

        public DateTime? FixedStartDate { get; set; }
    }
}
