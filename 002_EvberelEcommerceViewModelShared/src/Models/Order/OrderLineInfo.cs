/*
 * One order line: what was bought and how many, its total, an optional fixed start date, its
 * components, and its reservation and payment plan details. The collections start empty rather
 * than null. The guest services order table copies only the description, quantity and line total.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order;

public class OrderLineInfo
{
    public string LineId { get; set; }
    public string ProductDescription { get; set; }
    public int Quantity { get; set; }
    /// <summary>
    /// Null when the price is not shown ("As per Agent").
    /// </summary>
    public decimal? LineTotal { get; set; }
    public DateTime? FixedStartDate { get; set; }
    public bool IsTieredPriceProduct { get; set; }
    public List<ProductComponentInfo> ProductComponents { get; set; } = new();

    /// <summary>
    /// HasReservations is a separate flag from Reservations, so the code here does not tie the flag
    /// to the list being non-empty.
    /// </summary>
    public bool HasReservations { get; set; }
    public List<OrderReservationInfo> Reservations { get; set; } = new();

    public bool HasPaymentPlan { get; set; }
    public string PaymentPlanDescription { get; set; }
    public decimal? PaymentPlanAdminFee { get; set; }
}
