/*
 * Flat view of a guest profile: identity, contact details, address, age group rules and optional
 * rental details. Only FirstName, LastName and ContactEmail carry validation attributes; the other
 * fields are not checked here.
 */
using Evberel.CoreBusinessModule.Services.Shared.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class SimpleGuestProfile
    {
        // guest reference
        public string GuestReference { get; set; }
        public string LoginEmail { get; set; }

        //Profile details
        public int? CoreGuestId { get; set; }

        /// <summary>
        /// With AllowEmptyStrings set to false, empty and whitespace-only names fail as well as
        /// null.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter a valid first name")]
        public string FirstName { get; set; }

        [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter a valid last name")]
        public string LastName { get; set; }
        /// <summary>
        /// Both names present gives "Ann Lee"; one null gives the other alone; both null gives an
        /// empty string. Empty strings are not treated as null, so "" and "Lee" give " Lee".
        /// </summary>
        public string FullName => (FirstName != null && LastName != null) ? (FirstName + " " + LastName) : (FirstName ?? LastName) ?? string.Empty;
        public string Title { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace; any other value must also pass
        /// EmailAddress.
        /// </summary>
        [Required(ErrorMessage = "Please enter a valid email address")]
        [EmailAddress(ErrorMessage = "Invalid Email Address")]
        public string ContactEmail { get; set; }
        public string PhoneNumber { get; set; }
        public string Photo { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public bool? ContactPreferences { get; set; }
        public string ActivePassCode { get; set; }
        public bool? HasPublicStatistics { get; set; }
        public bool IsAuthenticatedUser { get; set; }
        public bool IsAssociate { get; set; }
        public bool Available { get; set; }
        /// <summary>
        /// Defaults to an empty list, so callers can enumerate it without a null check.
        /// </summary>
        public List<AgeGroupRuleInfo> AgeGroupRules { get; set; } = new List<AgeGroupRuleInfo>();

        //Profile address
        public string AddressStreet { get; set; }
        public string AddressCity { get; set; }
        public string AddressState { get; set; }
        public string AddressCountry { get; set; }
        public string AddressPostcode { get; set; }

        // Country code
        public int CountryCode { get; set; }


        // Rental Profile details
        public SimpleGuestProfileRentalDetails RentalDetails { get; set; }
    }

    public class SimpleGuestProfileRentalDetails
    {
        public string PreferredActivity { get; set; }
        /// <summary>
        /// Nullable, so each rental choice can be absent independently of the others.
        /// </summary>
        public int? HeightId { get; set; }
        public int? WeightId { get; set; }
        public int? AbilityId { get; set; }
        public int? BootSizeId { get; set; }
        public int? AgeId { get; set; }
        public int? StyleId { get; set; }
    }
}
