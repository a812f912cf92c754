namespace Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;

/// <summary>
/// Asks for the tier prices of core products between two dates. The basket request carries the
/// search that produced the chosen price so the server can check it again.
/// </summary>
public class TieredPriceRequest
{
    public List<int> CoreProductIds { get; set; } = new();
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
