using System.ComponentModel.DataAnnotations;
using Evberel.CoreBusinessModule.Services.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

/// <summary>
/// Buyer details sent with an Afterpay capture. The fields shown on the Afterpay details form are
/// required, so the form only validates once they are all filled in.
/// </summary>
public class AfterpayGuestProfile
{
    public string GuestReference { get; set; }
    public string LoginEmail { get; set; }
    public int? CoreGuestId { get; set; }

    [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter a valid first name")]
    public string FirstName { get; set; }

    [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter a valid last name")]
    public string LastName { get; set; }

    public string Gender { get; set; }

    [Required(ErrorMessage = "Please enter a valid email address")]
    [EmailAddress(ErrorMessage = "Invalid Email Address")]
    public string ContactEmail { get; set; }

    public string PhoneNumber { get; set; }
    public string Photo { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public bool? ContactPreferences { get; set; }
    public string ActivePassCode { get; set; }
    public bool IsAuthenticatedUser { get; set; }
    public bool IsAssociate { get; set; }
    public bool Available { get; set; }
    public List<AgeGroupRuleInfo> AgeGroupRules { get; set; } = new List<AgeGroupRuleInfo>();

    [Required(AllowEmptyStrings = false, ErrorMessage = "A Street is required.")]
    public string AddressStreet { get; set; }

    [Required(AllowEmptyStrings = false, ErrorMessage = "A City is required.")]
    public string AddressCity { get; set; }

    [Required(AllowEmptyStrings = false, ErrorMessage = "A Region/State is required.")]
    public string AddressState { get; set; }

    public string AddressCountry { get; set; }

    [Required(AllowEmptyStrings = false, ErrorMessage = "A Postcode is required.")]
    public string AddressPostcode { get; set; }

    /// <summary>
    /// Id of the selected Afterpay country; null (no country chosen) fails validation.
    /// </summary>
    [Required(ErrorMessage = "A Country is required.")]
    public int? CountryCode { get; set; }
}
