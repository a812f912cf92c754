/*
 * Field settings for user registration, one FieldVisibility per field, named to match the bool
 * Mandatory flags on UpdateContactInformationRequest.
 */
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class UserRegistrationSettings
    {
        public FieldVisibility FirstNameMandatory { get; set; }
        public FieldVisibility LastNameMandatory { get; set; }
        public FieldVisibility DateOfBirthMandatory { get; set; }
        public FieldVisibility EmailMandatory { get; set; }
    	public FieldVisibility PhoneNumberMandatory { get; set; }
    	public FieldVisibility GenderMandatory { get; set; }
    	public FieldVisibility PostCodeMandatory { get; set; }
    	public FieldVisibility StreetAddressMandatory { get; set; }
    	public FieldVisibility CityMandatory { get; set; }
    	public FieldVisibility CountryMandatory { get; set; }
    	public FieldVisibility StateMandatory { get; set; }
        /// <summary>
        /// No flag of this name exists on UpdateContactInformationRequest, where ContactPreferences
        /// has no validation.
        /// </summary>
        public FieldVisibility ContactPreferencesMandatory { get; set; }
    }
}
