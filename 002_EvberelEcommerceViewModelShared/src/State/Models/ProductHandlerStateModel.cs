/*
 * Holds the working state for one product being configured for purchase. It stores the fetched
 * product, quantity, line total, chosen variant, guest, event or series, and dates. It also holds
 * addon prices, selected addons and component products, plus payment plans kept in int-keyed
 * dictionaries. ServerEvberelState keeps one of these in a State container. Nothing here computes
 * totals or checks that the selections are consistent; callers set every value.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using System;
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.State.Models
{
    public class ProductHandlerStateModel
    {
        /// <summary>
        /// Every collection starts empty rather than null, so callers can add to it or look up in
        /// it at once.
        /// </summary>
        public Dictionary<int, decimal> AddonPricing { get; set; } = new Dictionary<int, decimal>();
        public List<GenericAddonRequest> SelectedAddons { get; set; } = new List<GenericAddonRequest>();
        public List<GenericProductComponentRequest> ComponentProducts { get; set; } = new List<GenericProductComponentRequest>();
        public Dictionary<int, PaymentPlanResponse> SelectedPaymentPlans { get; set; } = new Dictionary<int, PaymentPlanResponse>();
        public Dictionary<int, PaymentPlanResponse> AddonPaymentPlans { get; set; } = new Dictionary<int, PaymentPlanResponse>();
        
        /// <summary>
        /// There is no parameterless constructor, so a product has to be supplied whenever a model
        /// is created.
        /// </summary>
        public ProductHandlerStateModel(EProductResponse product)
        {
            Product = product;
        }

        /// <summary>
        /// The fetched product value.
        /// </summary>
        public EProductResponse Product { get; set; }
        /// <summary>
        /// Not derived here from Quantity or the pricing dictionaries; whoever changes the
        /// selection must update it.
        /// </summary>
        public decimal LineTotal { get; set; }
        /// <summary>
        /// Starts at zero, so a new model stands for nothing chosen yet.
        /// </summary>
        public int Quantity { get; set; } = 0;
        public int? SelectedVariantId { get; set; }
        public int? SelectedGuestId { get; set; }
        public Guid? SelectedGuestReference { get; set; }
        public int? SelectedEventId { get; set; }
        public int? SelectedEventSeriesId { get; set; }
        public DateTime? FixedStartDate { get;set; }
        public DateTime? ChildDateRangeStart { get; set; }
    }
}
