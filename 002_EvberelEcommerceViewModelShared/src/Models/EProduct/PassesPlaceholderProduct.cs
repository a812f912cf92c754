/*
 * Holds one priced product line and derives its unit price from the total and quantity.
 */
using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct
{
    public class PassesPlaceholderProduct
    {
        public string Name { get; set; }
        public bool IsVariant => VariantId != null;
        public int? VariantId { get; set; }
        public int? AddonId { get; set; }
        public decimal TotalPrice { get; set; }
        public int Quantity { get; set; }

        /// <summary>
        /// A quantity below 1 gives 0, and 1 returns the total unchanged. Otherwise the total is
        /// divided by the quantity and rounded to two places, with midpoints rounded away from
        /// zero: 10.00 over 3 gives 3.33, and 0.05 over 2 gives 0.03.
        /// </summary>
        public decimal UnitPrice =>
            Quantity switch
            {
                < 1 => decimal.Zero,
                1 => TotalPrice,
                _ => Math.Round(TotalPrice / Quantity, 2, MidpointRounding.AwayFromZero)
            };
    }
}
