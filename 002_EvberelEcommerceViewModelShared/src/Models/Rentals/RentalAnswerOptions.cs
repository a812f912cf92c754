namespace Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;

/// <summary>
/// The choices offered for each renter detail, as display text by option id.
/// </summary>
public class RentalAnswerOptions
{
    public Dictionary<int, string> HeightRanges { get; set; } = new();
    public Dictionary<int, string> WeightRanges { get; set; } = new();
    public Dictionary<int, string> Abilities { get; set; } = new();
    public Dictionary<int, string> Style { get; set; } = new();
    public Dictionary<int, string> AgeRanges { get; set; } = new();
    public Dictionary<int, string> BootSizes { get; set; } = new();
}
