namespace Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

/// <summary>
/// One product of a bundle line. Components that are reservations are shown with the line's
/// reservations rather than as components.
/// </summary>
public class ProductComponentInfo
{
    public int CoreProductId { get; set; }
    public string ProductName { get; set; }
    public int? Quantity { get; set; }
    public DateTime? FixedStartDate { get; set; }
    public bool IsReservation { get; set; }
}
