namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// Details of a new guest to create for a basket guest, identified by GuestReference.
/// </summary>
public class GuestCreationRequest
{
    public Guid GuestReference { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public string Address { get; set; }
    public int? RelationshipId { get; set; }
    public int? GenderId { get; set; }
    public bool? PromoOptIn { get; set; }
}
