namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

/// <summary>
/// A guest related to the signed-in guest (friends and family), with the relationship type.
/// </summary>
public class GuestAssociateInfo
{
    public string Name { get; set; }
    public SimpleGuestProfile Profile { get; set; }
    public int RelationshipTypeId { get; set; }
    public string RelationshipTypeDescription { get; set; }
}
