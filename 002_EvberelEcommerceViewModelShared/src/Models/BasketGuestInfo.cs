using Evberel.CoreBusinessModule.Services.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;

namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// A guest of the basket with the product lines bought for them. Id is null until the guest is
/// linked to a profile; Reference identifies the guest within the basket.
/// </summary>
public class BasketGuestInfo
{
    public Guid Reference { get; set; }
    public int? Id { get; set; }
    public string Label { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public bool IsAuthenticatedUser { get; set; }
    public List<AgeGroupRuleInfo> AgeGroupRules { get; set; } = new();
    public bool RequiresRenterDetails { get; set; }
    public RenterDetails RenterDetails { get; set; }
    public List<GuestRequiredProductLineInfo> Lines { get; set; } = new();
}
