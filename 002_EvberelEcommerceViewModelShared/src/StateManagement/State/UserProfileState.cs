/*
 * Cache slots for UserService's profile and validation results. Both are null until fetched or
 * restored, and both are discarded together on sign-out.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.ViewModel.Shared.StateManagement.State
{
    public class UserProfileState
    {
        public SimpleGuestProfile? UserProfileInfo { get; set; }
        public ValidatedGuest? UserProfileValidity { get; set; }
    }
}
