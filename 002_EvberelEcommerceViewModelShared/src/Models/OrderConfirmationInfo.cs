/*
 * Order confirmation view model holding totals, tax breakdowns, guests, extra and ticket lines,
 * payments and flags for stored value top-ups and reservation updates, with one derived amount
 * left for a payment plan.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using System;
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class OrderConfirmationInfo
    {
        public string Id { get; set; }
        public DateTimeOffset? Placed { get; set; }
        public decimal Total { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TotalWithSurcharge { get; set; }
        public List<TaxInfo> AddedTaxInfos { get; set; }
        public List<TaxInfo> IncludedTaxInfos { get; set; }
        public bool IsStoredValueTopUp { get; set; }// Determines the updates goes to stored value
        public bool IsFriendsAndFamilyStoredValueTopUp { get; set; }
        public bool IsReservationUpdate { get; set; }
        /// <summary>
        /// The default! initializer leaves Guests, ExtraLines and TicketLines null, since it only
        /// silences nullable warnings, so callers must assign them before enumerating.
        /// </summary>
        public List<OrderConfirmationGuestInfo> Guests { get; set; } = default!;
        public List<OrderConfirmationLineInfo> ExtraLines { get; set; } = default!;
        public List<OrderConfirmationLineInfo> TicketLines { get; set; } = default!;
        public decimal TotalSaving { get; set; }
        public decimal TotalPaid { get; set; }
        /// <summary>
        /// Recomputed on each read as TotalWithSurcharge minus TotalPaid, so 120 minus 50 gives 70;
        /// it goes negative when TotalPaid exceeds the surcharged total.
        /// </summary>
        public decimal TotalToBePaidByPaymentPlan { get => this.TotalWithSurcharge - this.TotalPaid; }
        public decimal OrderTotalSurchargeAmountBaseAndInclusive { get; set; }
        public decimal SurchargeRate { get; set; }
        public decimal DueNowSurchargeFullAmount { get; set; }
        public OrderConfirmationReservationUpdateInfo OrderReservationUpdateInfo { get; set; }
        public List<PaymentInfo> Payments { get; set; }
        public string OrderReference { get; set; }

        /// <summary>
        /// Show/Hide Manage waiver link
        /// </summary>
        public bool ShouldShowManageWaiver { get; set; }
    }
}
