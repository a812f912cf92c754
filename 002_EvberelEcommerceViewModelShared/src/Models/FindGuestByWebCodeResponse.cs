/*
 * Result of looking up a guest by web code, with the guest's masked details for display.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class FindGuestByWebCodeResponse
    {
        public bool WebCodeValid { get; set; }
        public int? GuestId { get; set; }
        public string ValidationMessage { get; set; }
        public MaskedGuestDetails MaskedGuestDetails { get; set; }
    }


    public class MaskedGuestDetails
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Joins the names with one space; a null part counts as empty, so FirstName "Ann" with a
        /// null LastName gives "Ann ".
        /// </summary>
        public string FullName => FirstName + " " + LastName;
        public string DateOfBirth { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public bool IsAnonymous { get; set; }
    }
}
