/*
 * Describes one add-on line in a basket request, with its type, quantity, an optional yes/no
 * response and optional pricing and date choices.
 */
using System;
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket
{
    public class AddonProductInfo
    {
        public int Id { get; set; }
        public EAddonType Type { get; set; }
        public int Quantity { get; set; }
        public bool? Response { get; set; }
        public int? PaymentPlanId { get; set; }
        public DateTime? FixedStartDate { get; set; }
        /// <summary>
        /// This flag is set on its own, and nothing here ties it to whether FixedStartDate has a
        /// value.
        /// </summary>
        public bool IsFixedStartDate { get; set; }
        public int? RentalPackageId { get; set; }
    }
}
