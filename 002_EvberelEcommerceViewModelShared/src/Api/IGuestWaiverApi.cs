/*
 * Reads and signs a waiver by a string token rather than by an integer id. Both results are
 * wrapped in Response.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IGuestWaiverApi
{
    Task<Response<WaiverSignDetails>> GetGuestWaiver(string guestWaiverToken);
    Task<Response<bool>> SignOffWaiver(string guestWaiverToken, WaiverSignDetails waiver);
}
