namespace Evberel.Ecommerce.ViewModel.Shared.Models.Product;

/// <summary>
/// A bookable event (time slot) of a core product. A null RemainingCapacity means unlimited.
/// </summary>
public class EProductEventResponse
{
    public int Id { get; set; }
    public string Description { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
    public int? RemainingCapacity { get; set; }
    public bool Reservable { get; set; }
    public bool NotReservableRestrictionInPlace { get; set; }
}
