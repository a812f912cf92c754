namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

/// <summary>
/// Creates or changes the signed-in guest's relationship to another guest.
/// </summary>
public class GuestRelationshipRequest
{
    public int ToGuestId { get; set; }
    public int RelationshipTypeId { get; set; }
}
