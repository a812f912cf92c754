namespace Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

/// <summary>
/// A guest basket as returned by the guest services basket search.
/// </summary>
public class BasketSearchIndexInfo
{
    /// <summary>
    /// The basket's order reference, which also identifies it when staff open it for editing.
    /// </summary>
    public string OrderReference { get; set; }
    public string GuestName { get; set; }
    public int TotalItems { get; set; }
    public decimal Total { get; set; }
    /// <summary>
    /// First name of the staff member editing the basket; null when none is.
    /// </summary>
    public string Operator { get; set; }
}
