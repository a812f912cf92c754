namespace Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

/// <summary>
/// One entry of an order's activity log shown to guest services.
/// </summary>
public class OrderActivityInfo
{
    public int Id { get; set; }
    public ActionType ActionType { get; set; }
    public bool Success { get; set; }
    public string Message { get; set; }
    public DateTimeOffset TimeStamp { get; set; }
    public string CreatedBy { get; set; }
    /// <summary>
    /// Another order this activity points to (e.g. the order created by a reschedule); may be
    /// null.
    /// </summary>
    public string LinkedOrderReference { get; set; }
}
