namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

/// <summary>
/// Links a basket guest to a profile, given by ProfileId or by the reference of another basket
/// guest (TargetGuestReference).
/// </summary>
public class AssociateGuestWithProfileRequest
{
    public Guid SourceGuestReference { get; set; }
    public int? ProfileId { get; set; }
    public Guid? TargetGuestReference { get; set; }
    public int? RelationshipId { get; set; }
}
