/*
 * Tracks operator sessions on guest baskets: start and release editing, find an active operator by
 * basket id or by order reference, check whether a lead guest can be set, and signal a disconnect.
 * Releasing takes no basket id.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IGuestServicesBasketTrackingApi
{
    Task<Response<bool>> InitiateEditGuestBasket(string basketId);
    Task<Response<bool>> ReleaseEditGuestBasket();
    Task<OperatorResponse> CheckGuestBasketForActiveOperatorSession(string guestBasketId);
    Task<OperatorResponse> GetActiveOperatorByOrderReference(string orderReference);
    Task<Response<bool>> CanSetLeadGuest();
    Task GuestDisconnect();
}
