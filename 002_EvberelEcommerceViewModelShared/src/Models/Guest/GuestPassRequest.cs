/*
 * Carries a web code; validation rejects null, empty and whitespace-only codes with the given
 * message.
 */
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

public class GuestPassRequest
{
    [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter a code")]
    public string WebCode { get; set; }
}
