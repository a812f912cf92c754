/*
 * A single flag saying whether the guest lacks mandatory details.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

public class ValidatedGuest
{
    public bool MissingMandatoryDetails { get; set; }
}
