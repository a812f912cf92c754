namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// An event reserved for a basket or order line.
/// </summary>
public class ReservationInfo
{
    public int EventId { get; set; }
    public string EventName { get; set; }
    public int ComponentProductId { get; set; }
    public string ComponentProductName { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
}
