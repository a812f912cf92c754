/*
 * Request for updating a guest's contact details, where most fields pair a format check with a
 * RequiredIf keyed by nameof to a Mandatory flag carried on the same request. The flag names match
 * the FieldVisibility properties on UserRegistrationSettings, except that
 * ContactPreferencesMandatory has no counterpart here. LoginEmail, Title, AddressHouse,
 * AddressSuburb and ContactPreferences carry no validation.
 */
using Evberel.Core;
using Evberel.Core.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class UpdateContactInformationRequest
    {
        /// <summary>
        /// The minimum-length check is keyed to the same flag as RequiredIf, so both rules follow
        /// one setting.
        /// </summary>
        [MinLengthIf(nameof(FirstNameMandatory), true, 2, ErrorMessage = "First Name must have a minimum length of 2 characters.")]
        [RequiredIf(nameof(FirstNameMandatory), true, ErrorMessage = "A First Name is required.")]
        public string FirstName { get; set; }

        [MinLengthIf(nameof(LastNameMandatory), true, 2, ErrorMessage = "Last Name must have a minimum length of 2 characters.")]
        [RequiredIf(nameof(LastNameMandatory), true, ErrorMessage = "A Last Name is required.")]
        public string LastName { get; set; }

        /// <summary>
        /// The attribute requires the pattern to cover the whole value: an optional plus, then 6 to
        /// 20 digits, hyphens, spaces or parentheses. "+64 (9) 555-1234" passes; "12345" is too
        /// short. Null or empty passes and is left to RequiredIf.
        /// </summary>
        [RegularExpression("(\\+?)([0-9- ()]){6,20}", ErrorMessage = "Please enter a valid phone number")]
        [RequiredIf(nameof(PhoneNumberMandatory), true, ErrorMessage = "A Phone number is required.")]
        public string PhoneNumber { get; set; }

        [RegularExpression("^([\\w\\.\\-\\+]+)@([\\w\\-]+)((\\.(\\w){2,})+)$", ErrorMessage = "The entered email address is not valid.")]
        [RequiredIf(nameof(EmailMandatory), true, ErrorMessage = "An Email address is required.")]
        public string ContactEmail { get; set; }
        /// <summary>
        /// Kept separate from ContactEmail and not validated.
        /// </summary>
        public string LoginEmail { get; set; }

        [Date(ErrorMessage = "Date of Birth must be in the past")]
        [RequiredIf(nameof(DateOfBirthMandatory), true, ErrorMessage = "A Date of Birth is required.")]
        public DateTime? DateOfBirth { get; set; }

        public string Title { get; set; }

        [RequiredIf(nameof(GenderMandatory), true, ErrorMessage = "A Gender Selection is required.")]
        public string Gender { get; set; }

        //Address
        public string AddressHouse { get; set; }

        [RequiredIf(nameof(StreetAddressMandatory), true, ErrorMessage = "A Street Address is required.")]
        public string AddressStreet { get; set; }

        public string AddressSuburb { get; set; }
        /// <summary>
        /// Nullable, so no answer stays distinct from false; there is no Mandatory flag for it.
        /// </summary>
        public bool? ContactPreferences { get; set; }

        [RequiredIf(nameof(CityMandatory), true, ErrorMessage = "A City is required.")]
        public string AddressCity { get; set; }

        [RequiredIf(nameof(StateMandatory), true, ErrorMessage = "A State/Region is required.")]
        public string AddressState { get; set; }

        [RequiredIf(nameof(CountryMandatory), true, ErrorMessage = "A Country is required.")]
        public string AddressCountry { get; set; }

        [RequiredIf(nameof(PostCodeMandatory), true, ErrorMessage = "A PostCode is required.")]
        public string AddressPostcode { get; set; }

        //Settings
        public bool FirstNameMandatory { get; set; }
        public bool LastNameMandatory { get; set; }
        public bool PhoneNumberMandatory { get; set; }
        public bool EmailMandatory { get; set; }
        public bool DateOfBirthMandatory { get; set; }
        public bool GenderMandatory { get; set; }
        public bool StreetAddressMandatory { get; set; }
        public bool CityMandatory { get; set; }
        public bool StateMandatory { get; set; }
        public bool CountryMandatory { get; set; }
        public bool PostCodeMandatory { get; set; }
    }
}
