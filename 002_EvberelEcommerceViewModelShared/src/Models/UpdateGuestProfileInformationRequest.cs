/*
 * Request for updating a whole guest profile, including rental preferences and a flattened billing
 * address. It has no Mandatory flags: only DateOfBirth and BillingEmail carry validation, so every
 * other field may be null or empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Evberel.Core.Validation;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class UpdateGuestProfileInformationRequest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string ContactEmail { get; set; }
        public string LoginEmail { get; set; }

        [Date(ErrorMessage = "Date of Birth must be in the past.")]
        public DateTime? DateOfBirth { get; set; }
        public string Title { get; set; }
        public string Gender { get; set; }

        public string ProfilePhoto { get; set; }

        //Address
        public string AddressHouse { get; set; }
        public string AddressStreet { get; set; }
        public string AddressSuburb { get; set; }
        public bool? ContactPreferences { get; set; }
        public bool? HasPublicStatistics { get; set; }
        public string AddressCity { get; set; }
        public string AddressState { get; set; }
        public string AddressCountry { get; set; }
        public string AddressPostcode { get; set; }

        // Rental Profile details
        public int? RentalHeightId { get; set; }
        /// <summary>
        /// The rental fields cover height, weight, preferred activity and ability; boot size, age
        /// and style from SimpleGuestProfileRentalDetails have no counterpart here.
        /// </summary>
        public int? RentalWeightId { get; set; }
        public string RentalPreferredActivity { get; set; }
        public int? RentalAbilityId { get; set; }


        // Billing Info

        public int? BillingAddressId { get; set; }
        /// <summary>
        /// The billing fields repeat GuestBillingAddressInfo's fields with a Billing prefix.
        /// </summary>
        public string BillingName { get; set; }

        /// <summary>
        /// Same whole-value email pattern as GuestBillingAddressInfo; null or empty passes because
        /// there is no RequiredIf here.
        /// </summary>
        [RegularExpression("^([\\w\\.\\-\\+]+)@([\\w\\-]+)((\\.(\\w){2,})+)$", ErrorMessage = "The entered email address is not valid.")]
        public string BillingEmail { get; set; }
        public string BillingAddress { get; set; }
        public string BillingCity { get; set; }
        public string BillingZipcode { get; set; }
        public string BillingState { get; set; }
        public string BillingCountry { get; set; }
    }
}
