namespace Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;

/// <summary>
/// A renter's answers, as option ids of RentalAnswerOptions; null when not given.
/// </summary>
public class RenterDetails
{
    public int? HeightId { get; set; }
    public int? WeightId { get; set; }
    public int? AbilityId { get; set; }
    public int? StyleId { get; set; }
    public int? AgeId { get; set; }
    public int? BootSizeId { get; set; }
}
