/*
 * Guest contact details for paying without an account, checked by DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class PayAnonymouslyRequest
    {
        /// <summary>
        /// Empty or whitespace-only names fail the Required check.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "First Name is required.")]
        public string FirstName { get; set; }
        [Required(AllowEmptyStrings = false, ErrorMessage = "Last Name is required.")]
        public string LastName { get; set; }
        [Required(ErrorMessage = "Email is required.")]
        [EmailAddress(ErrorMessage = "Invalid Email Address")]
        public string Email { get; set; }
        /// <summary>
        /// Compare fails unless ConfirmEmail equals Email exactly, so a difference in letter case
        /// alone is reported as a mismatch.
        /// </summary>
        [Required(ErrorMessage = "Email is required.")]
        [Compare(nameof(Email), ErrorMessage = "Emails you entered don't match.")]
        public string ConfirmEmail { get; set; }
    }
}
