/*
 * Carries a guest's Guid reference, a web code and a relationship id together.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

public class AssociateGuestWithWebCodeRequest
{
    public Guid GuestReference { get; set; }
    public string WebCode { get; set; }
    public int RelationshipId { get; set; }
}
