/*
 * Input for creating a friends-and-family profile, where each field's RequiredIf names a Mandatory
 * flag set on the same instance. Format checks (MinLength, Date, EmailAddress) sit alongside each
 * RequiredIf.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Evberel.Core;
using Evberel.Core.Validation;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class FriendsAndFamilyCreation
    {
        /// <summary>
        /// MinLength treats null as valid, so an absent name passes this check and only RequiredIf
        /// applies; "A" fails, "Al" passes.
        /// </summary>
        [MinLength(2, ErrorMessage = "First Name must have a minimum length of 2 characters.")]
        [RequiredIf(nameof(FirstNameMandatory), true, ErrorMessage = "First Name is required.")]
        public string FirstName { get; set; }

        [MinLength(2, ErrorMessage = "Last Name must have a minimum length of 2 characters.")]
        [RequiredIf(nameof(LastNameMandatory), true, ErrorMessage = "Last Name is required.")]
        public string LastName { get; set; }
        
        [Date(ErrorMessage = "Date of Birth must be in the past.")]
        [RequiredIf(nameof(DateOfBirthMandatory), true, ErrorMessage = "Date of Birth is required.")]
        public DateTime? DateOfBirth { get; set; }

        private string _email;

        [EmailAddress(ErrorMessage = "Email Address must be valid.")]
        [RequiredIf(nameof(EmailMandatory), true, ErrorMessage = "Email is required.")]
        public string Email
        {
            get => _email;
            // Blank or whitespace-only input is stored as null, so "  " reaches the validators as
            // null, which EmailAddress accepts.
            set => _email = (string.IsNullOrWhiteSpace(value)) ? null : value;
        }

        [RequiredIf(nameof(RelationshipMandatory), true, ErrorMessage = "Relationship is required.")]
        public int? RelationshipId { get; set; }

        [RequiredIf(nameof(PhoneNumberMandatory), true, ErrorMessage = "Phone number is required.")]
        public string PhoneNumber { get; set; }

        [RequiredIf(nameof(GenderMandatory), true, ErrorMessage = "Gender is required.")]
        public int? GenderId { get; set; }

        [RequiredIf(nameof(AddressMandatory), true, ErrorMessage = "Address is required.")]
        public string Address { get; set; }

        /// <summary>
        /// Nullable, so an unanswered opt-in stays distinct from an explicit false.
        /// </summary>
        [RequiredIf(nameof(PromoOptInOptOutMandatory), true, ErrorMessage = "Promo Opt In is required.")]
        public bool? PromoOptIn { get; set; }

        // Settings
        public bool FirstNameMandatory { get; set; }
        /// <summary>
        /// These flags are settings rather than user input; each one is named by the RequiredIf on
        /// its matching field.
        /// </summary>
        public bool LastNameMandatory { get; set; }
        public bool DateOfBirthMandatory { get; set; }
        public bool EmailMandatory { get; set; }
        public bool RelationshipMandatory { get; set; }
        public bool PhoneNumberMandatory { get; set; }
        public bool GenderMandatory { get; set; }
        public bool AddressMandatory { get; set; }
        public bool PromoOptInOptOutMandatory { get; set; }
    }
}
