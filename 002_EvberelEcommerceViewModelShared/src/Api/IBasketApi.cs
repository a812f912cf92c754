/*
 * Basket contract in which every change returns the whole BasketResponse, so callers can replace
 * their basket view after each call. CheckBasketTransferred returns a bare bool. Lines are removed
 * by string line ids, in a batch, or one line at a time for payment plans.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IBasketApi
{
    Task<bool> CheckBasketTransferred();
    Task<BasketResponse> Get();
    Task<BasketResponse> DeleteGuest(DeleteGuestRequest request);
    Task<BasketResponse> ClearBasket();
    Task<BasketResponse> AddProductsToBasket(GenericBasketRequest request);
    Task<BasketResponse> DeleteBasketLines(IEnumerable<string> lineIds);
    Task<BasketResponse> DeleteBasketPaymentPlan(string lineId);
    Task<BasketResponse> UpdateStartDate(UpdateFixedStartDateRequest request);
    Task<BasketResponse> UpdateRentalPackage(UpdateRentalPackageRequest request);
}
