/*
 * Names a guest by id and chooses, with a flag, whether the new email is used.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

public class TokenHintRequest
{
    public int GuestId { get; set; }
    public bool UseNewEmail { get; set; }
}
