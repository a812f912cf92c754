/*
 * Carries one guest's share of an account order: the guest, their order lines and installment
 * payments, plus the installment surcharge rate and total.
 */
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class AccountOrderGuest
    {
        public int? GuestId { get; set; }
        public string Label { get; set; }
        public decimal? InstallmentSurchargeRate { get; set; }
        public decimal? InstallmentSurchargeAmountTotal { get; set; }

        /// <summary>
        /// True only for a rate above zero; a null rate or a rate of 0 gives false.
        /// </summary>
        public bool HasSurcharge => InstallmentSurchargeRate != null && InstallmentSurchargeRate > 0;

        public List<AccountOrderLine> Lines { get; set; } = new List<AccountOrderLine>();
        public List<AccountOrderInstallmentPaymentInfo> Installments { get; set; } = new List<AccountOrderInstallmentPaymentInfo>();
    }
}
