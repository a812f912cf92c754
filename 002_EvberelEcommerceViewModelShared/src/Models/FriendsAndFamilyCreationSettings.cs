/*
 * Per-field FieldVisibility settings for the friends-and-family form, covering the same nine
 * fields as the Mandatory flags on FriendsAndFamilyCreation; because those flags are bools, any
 * mapping between the two has to convert.
 */
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class FriendsAndFamilyCreationSettings
    {
        public FieldVisibility FirstName { get; set; }
        public FieldVisibility LastName { get; set; }
        public FieldVisibility DateOfBirth { get; set; }
        public FieldVisibility Email { get; set; }
        public FieldVisibility Relationship { get; set; }
        public FieldVisibility PhoneNumber { get; set; }
        public FieldVisibility Gender { get; set; }
        public FieldVisibility Address { get; set; }
        public FieldVisibility PromoOptIn { get; set; }
    }
}
