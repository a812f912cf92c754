/*
 * Holds plain data models for showing a customer's orders: an order summary with its guests,
 * ticket and extra lines, payments, payment-plan flags and surcharge, plus one model per
 * installment and one per confirmation guest. Order lines link back to their source order through
 * a cabinet, sale and line-number triple and may carry payment-plan fee totals. The only computed
 * logic is the payment surcharge check.
 */
#region AccountOrderInfo

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    public class AccountOrderInfo
    {
        public DateTimeOffset? Placed { get; set; }

        public bool HidePricing { get; set; }

        public int AccountGuestId { get; set; }

        /// <summary>
        /// These lists start empty through their initializers, so a new instance can be iterated
        /// without a null check unless a caller assigns null.
        /// </summary>
        public List<AccountOrderGuest> Guests { get; set; } = new();

        public List<AccountOrderLine> TicketLines { get; set; } = new();

        public List<AccountOrderLine> ExtraLines { get; set; } = new();

        public List<AccountOrderPaymentInfo> PaymentInfo { get; set; } = new();

        public bool HasPaymentPlan { get; set; }

        public bool HasPayableInstallments { get; set; }

        public Order.AccountOrderSurchargeInfo Surcharge { get; set; }
    }

    public class AccountOrderLine
    {
        public string ProductDescription { get; set; }

        public int Quantity { get; set; }

        public decimal? LineTotal { get; set; }

        public CoreOrderLineInfo CoreOrderLineInfo { get; set; }

        public bool HasReservations { get; set; }

        public AccountOrderPaymentPlanInfo PaymentPlanInfo { get; set; }
    }

    public class AccountOrderPaymentInfo
    {
        public string PaymentType { get; set; }

        public bool Paid { get; set; }

        public decimal? Amount { get; set; }

        public DateTimeOffset? Created { get; set; }

        public decimal? SurchargeRate { get; set; }

        public decimal? SurchargeAmount { get; set; }

        /// <summary>
        /// True only when both values are present and positive. An amount of 2.50 with a rate of 0
        /// gives false, and a null in either gives false.
        /// </summary>
        public bool IncludesSurcharge => SurchargeAmount is not null and > 0 && SurchargeRate is not null and > 0;
    }

    public class AccountOrderPaymentPlanInfo
    {
        public string Description { get; set; }

        public decimal? TotalAdminFee { get; set; }

        public decimal? TotalAdminFeeWithSurcharge { get; set; }
    }

    public class CoreOrderLineInfo
    {
        public int CabinetId { get; set; }

        public int SaleId { get; set; }

        public int LineNumber { get; set; }
    }
}

#endregion

#region AccountOrderInstallmentPaymentInfo

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
    using Newtonsoft.Json;
    using System;

    public class AccountOrderInstallmentPaymentInfo
    {
        public DateTimeOffset DueDate { get; set; }

        public string ProductDescription { get; set; }

        public decimal Amount { get; set; }

        public InstallmentStatus Status { get; set; }

        /// <summary>
        /// A plain stored flag, set by whoever builds the model, not worked out from amounts as in
        /// AccountOrderPaymentInfo.
        /// </summary>
        public bool IncludesSurcharge { get; set; }
    }
}

#endregion

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    using System.Collections.Generic;

    public class OrderConfirmationGuestInfo
    {
        public int? GuestId { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until assigned, unlike the lists in
        /// AccountOrderInfo.
        /// </summary>
        public List<OrderConfirmationLineInfo> Lines { get; set; }
    }
}
