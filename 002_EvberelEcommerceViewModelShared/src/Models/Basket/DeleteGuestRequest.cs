/*
 * Carries only the Guid reference of the guest the request concerns.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class DeleteGuestRequest
{
    public Guid GuestReference { get; set; }
}
