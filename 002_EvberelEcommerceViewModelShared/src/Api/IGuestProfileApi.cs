/*
 * Guest profile contract built around SimpleGuestProfile. Reads return one profile or a list of
 * them. Updates to the profile, the contact preferences and the payment owner details each return
 * the resulting profile. Profile options come back separately as a GuestProfileOptionsInfo.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;


namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IGuestProfileApi
{
    Task<SimpleGuestProfile> GetAuthenticatedUserProfile();
    Task<List<SimpleGuestProfile>> GetFriendsAndFamily();
    Task<List<SimpleGuestProfile>> GetAllProfiles();
    Task<List<SimpleGuestProfile>> GetAssociatesForLeadGuest();
    Task<SimpleGuestProfile> GetFriendsAndFamilyById(int guestId);
    Task<SimpleGuestProfile> UpdateProfile(SimpleGuestProfile request);
    Task<GuestProfileOptionsInfo> GetProfileOptions();
    Task<SimpleGuestProfile> UpdateContactPreferences(bool allowMarketing);
    Task<SimpleGuestProfile> UpdatePaymentOwnerDetail(SimpleGuestProfile request);
}
