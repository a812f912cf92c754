namespace Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

public class GuestServicesOrderFilterRequest
{
    public string OrderReference { get; set; }
    /// <summary>
    /// Free text matched against guest names.
    /// </summary>
    public string FreeformSearchField { get; set; }
    public DateOnly? OrderPlacedDate { get; set; }
}
