/*
 * Holds a guest's billing address with a mandatory flag and a visible flag for each field, and
 * copies those flags in from BillingAddressSettings. SetBillingAddressMandatoryFields writes the
 * Mandatory flags from settings.MandatorySettings and the Visible flags from
 * settings.VisibleSettings onto an existing GuestBillingAddressInfo. Each field's RequiredIf
 * attribute names its Mandatory flag, so the extension needs to run on an instance before that
 * instance is validated. GuestBillingAddressRequest wraps the address with a SaveChanges flag.
 */
using Evberel.Core;
using Evberel.Core.Validation;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public static class BillingAddressExtensions
    {
        /// <summary>
        /// Inject the mapping for the Mandatory & Visibility fields onto the Billing Address model
        /// </summary>
        /// <param name="billingAddress">The model to update</param>
        /// <param name="settings">The Settings to map onto the model</param>
        public static void SetBillingAddressMandatoryFields(this GuestBillingAddressInfo billingAddress, BillingAddressSettings settings)
        {
            // A null model or null settings makes the call return silently rather than fail, so
            // callers get no sign that nothing was copied.
            if (billingAddress == null || settings == null)
                return;

            // The two groups are applied independently: a null group leaves its flags as they
            // were, which on a new instance means false.
            if (settings.MandatorySettings != null)
            {
                billingAddress.NameMandatory = settings.MandatorySettings.Name;
                billingAddress.EmailMandatory = settings.MandatorySettings.Email;
                billingAddress.AddressMandatory = settings.MandatorySettings.Address;
                billingAddress.CityMandatory = settings.MandatorySettings.City;
                billingAddress.StateMandatory = settings.MandatorySettings.State;
                billingAddress.ZipcodeMandatory = settings.MandatorySettings.Zipcode;
                billingAddress.CountryMandatory = settings.MandatorySettings.Country;
            }

            if (settings.VisibleSettings != null)
            {
                billingAddress.NameVisible = settings.VisibleSettings.Name;
                billingAddress.EmailVisible = settings.VisibleSettings.Email;
                billingAddress.AddressVisible = settings.VisibleSettings.Address;
                billingAddress.CityVisible = settings.VisibleSettings.City;
                billingAddress.StateVisible = settings.VisibleSettings.State;
                billingAddress.ZipcodeVisible = settings.VisibleSettings.Zipcode;
                billingAddress.CountryVisible = settings.VisibleSettings.Country;
            }
        }
    }

    public class GuestBillingAddressInfo
    {
        public int? BillingAddressId { get; set; }
        
        [RequiredIf(nameof(NameMandatory), true, ErrorMessage = "A Contact Name is required.")]
        public string Name { get; set; }

        [RegularExpression("^([\\w\\.\\-\\+]+)@([\\w\\-]+)((\\.(\\w){2,})+)$", ErrorMessage = "The entered email address is not valid.")]
        [RequiredIf(nameof(EmailMandatory), true, ErrorMessage = "A Contact Email address is required.")]
        public string Email { get; set; }

        [RequiredIf(nameof(AddressMandatory), true, ErrorMessage = "A Street is required.")]
        public string Address { get; set; }

        [RequiredIf(nameof(CityMandatory), true, ErrorMessage = "A City is required.")]
        public string City { get; set; }

        [RequiredIf(nameof(ZipcodeMandatory), true, ErrorMessage = "A Zipcode/Postcode is required.")]
        public string Zipcode { get; set; }

        [RequiredIf(nameof(StateMandatory), true, ErrorMessage = "A Region/State is required.")]
        public string State { get; set; }

        [RequiredIf(nameof(CountryMandatory), true, ErrorMessage = "A Country is required.")]
        public string Country { get; set; }

        /// <summary>
        /// Each Mandatory flag is named through nameof by the RequiredIf on its field, so renaming
        /// a flag keeps the two linked.
        /// </summary>
        public bool NameMandatory { get; set; }
        public bool EmailMandatory { get; set; }
        public bool AddressMandatory { get; set; }
        public bool CityMandatory { get; set; }
        public bool ZipcodeMandatory { get; set; }
        public bool StateMandatory { get; set; }
        public bool CountryMandatory { get; set; }

        public bool NameVisible { get; set; }
        public bool EmailVisible { get; set; }
        public bool AddressVisible { get; set; }
        public bool CityVisible { get; set; }
        public bool ZipcodeVisible { get; set; }
        public bool StateVisible { get; set; }
        public bool CountryVisible { get; set; }
    }

    public class GuestBillingAddressRequest
    {
        public GuestBillingAddressInfo BillingAddressInfo { get; set; }
        public bool SaveChanges { get; set; }
    }
}
