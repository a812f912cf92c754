namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order;

/// <summary>
/// One row of an order search result.
/// </summary>
public class OrderListInfo
{
    public string OrderReference { get; set; }
    public DateTimeOffset Placed { get; set; }
    public string PlacedBy { get; set; }
    public Status Status { get; set; }
    /// <summary>
    /// Null when pricing is hidden for the order.
    /// </summary>
    public decimal? OrderTotal { get; set; }
}
