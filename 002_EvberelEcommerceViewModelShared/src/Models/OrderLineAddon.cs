/*
 * Addon line within a confirmation line, with name, quantity and a non-nullable line total, plus
 * an optional payment plan, fixed start date and rental package.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using System;
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class OrderLineAddon
    {
        public string LineId { get; set; }
        public string AddonName { get; set; }
        public int Quantity { get; set; }
        public decimal LineTotal { get; set; }
        public PaymentPlanResponse PaymentPlan { get; set; }
        public DateTime? FixedStartDate { get; set; }
        public string RentalPackage { get; set; }
    }
}
