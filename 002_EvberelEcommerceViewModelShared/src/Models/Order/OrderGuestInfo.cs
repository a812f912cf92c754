namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order;

/// <summary>
/// The lines and payment plan installments of one guest on an order.
/// </summary>
public class OrderGuestInfo
{
    public string Label { get; set; }
    public List<OrderLineInfo> Lines { get; set; } = new();
    public List<OrderInstallmentInfo> Installments { get; set; } = new();
}
