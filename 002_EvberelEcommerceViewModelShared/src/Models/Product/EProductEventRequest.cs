namespace Evberel.Ecommerce.ViewModel.Shared.Models.Product;

/// <summary>
/// Searches the events of a core product between two dates, narrowed by attribute filters.
/// </summary>
public class EProductEventRequest
{
    public int CoreProductId { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public List<AppliedFilter> AppliedFilters { get; set; } = new();
}
