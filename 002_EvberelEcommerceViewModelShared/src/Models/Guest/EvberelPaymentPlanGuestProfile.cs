using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

/// <summary>
/// Contact details of the payment plan owner. All four fields are required, matching the payment
/// plan capture form.
/// </summary>
public class EvberelPaymentPlanGuestProfile
{
    [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter a valid first name")]
    public string FirstName { get; set; }

    [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter a valid last name")]
    public string LastName { get; set; }

    [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter a valid email address")]
    [EmailAddress(ErrorMessage = "Invalid Email Address")]
    public string ContactEmail { get; set; }

    [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter a valid phone number")]
    public string PhoneNumber { get; set; }
}
