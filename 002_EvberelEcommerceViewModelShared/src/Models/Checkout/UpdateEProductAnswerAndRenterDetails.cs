using Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

/// <summary>
/// A basket guest's questionnaire answers and renter details.
/// </summary>
public class UpdateEProductAnswerAndRenterDetails
{
    public Guid GuestReference { get; set; }
    public List<GuestQuestionAnswer> Answers { get; set; } = new();
    public RenterDetails RenterDetails { get; set; }
}
