/*
 * Validates the guest with no arguments, returning a ValidatedGuest, and updates contact
 * information, returning a SimpleGuestProfile.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface ISignUpSignInApi
{
    Task<ValidatedGuest> ValidateGuest();
    Task<SimpleGuestProfile> UpdateContactInformation(UpdateContactInformationRequest request);
}
