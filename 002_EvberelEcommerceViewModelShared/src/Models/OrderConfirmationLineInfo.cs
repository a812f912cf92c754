/*
 * Order confirmation line view model holding product, variant and pricing details plus addons,
 * reservations, components, question answers and a payment plan, with OnSale derived from Saving.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using System;
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class OrderConfirmationLineInfo
    {
        public string LineId { get; set; }
        public int ProductId { get; set; }
        public string OrderId { get; set; }
        public string Name { get; set; }
        public string ProductDescription { get; set; }
        public string VariantName { get; set; }
        public string SubVariantName { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// The Product Price (Listed Price)
        /// </summary>
        public decimal? OriginalPrice { get; set; }
        /// <summary>
        /// The live price of the product alone
        /// </summary>
        public decimal? SalePrice { get; set; }
        /// <summary>
        /// LineTotal is stored as set; nothing here derives it from Quantity and SalePrice.
        /// </summary>
        public decimal? LineTotal { get; set; }
        /// <summary>
        /// Stored the amount saved between the original and sale price
        /// If no saving is detected, the value will be 0.0M
        /// </summary>
        public decimal? Saving { get; set; }
        /// <summary>
        /// True only when Saving has a value below zero: Saving -5 gives -1 times -5 = 5, which is
        /// above 0, so true; Saving 5 or 0 gives false, and a null Saving returns false before the
        /// multiplication.
        /// </summary>
        public bool OnSale
        {
            get
            {
                if (!this.Saving.HasValue)
                    return false;

                return (decimal.MinusOne * Saving.Value) > 0.0M;
            }
        }

        public List<string> DisplayText { get; set; }
        /// <summary>
        /// Like the other default! lists here, AddonLineInfo, Reservations and ProductComponents
        /// start null rather than empty.
        /// </summary>
        public List<OrderLineAddon> AddonLineInfo { get; set; } = default!;
        public List<ReservationInfo> Reservations { get; set; } = default!;
        public List<ProductComponentInfo> ProductComponents { get; set; } = default!;
        public string PickupLocation { get; set; }
        public bool CanReschedule { get; set; }
        public CoreOrderLineInfo CoreOrderLineInfo { get; set; }
        public List<OrderQuestionAnswerInfo> QuestionAnswers { get; set; }
        public PaymentPlanResponse PaymentPlan { get; set; }
        public DateTime? FixedStartDate { get; set; }
        public string RentalPackage { get; set; }
        public bool IsTieredPriceProduct { get; set; }
    }
}
