/*
 * Adds a pass to a guest through a GuestPassRequest and looks up a guest by web code.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IGuestPassApi
{
    Task<GuestPassResponse> AddPassToGuest(GuestPassRequest request);
    Task<FindGuestByWebCodeResponse> FindGuestByWebCode(string webCode);
}
