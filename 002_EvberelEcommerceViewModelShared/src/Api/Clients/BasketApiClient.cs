/*
 * Client side of the basket endpoints. Each public method forwards to the injected
 * IHttpClientCaller with a fixed HTTP verb and relative path, and returns what that caller
 * deserializes, usually a BasketResponse. The class keeps no state beyond that caller, so calls
 * are independent and need no set order. Methods that take a request object use the
 * two-type-argument SendAsync overload, which sends that object as the body. The rest send no
 * body, and their only query-string value goes through enc.
 */
using System.Net.Http.Json;
using System.Web;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using TraderX.Core.Shared;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients;

public class BasketApiClient: IBasketApi
{
    private readonly IHttpClientCaller _httpClientCaller;
    public BasketApiClient(IHttpClientCaller httpClientCaller)
    {
        _httpClientCaller = httpClientCaller;
    }
    /// <summary>
    /// Turns the value's ToString form into a URL-encoded query value, so "a b&amp;c" becomes
    /// "a+b%26c" and cannot split the query string.
    /// </summary>
    private string enc(object value)
    {
        return HttpUtility.UrlEncode(value.ToString());
    }
    public async Task<BasketResponse> Get()
    {
        return await _httpClientCaller.SendAsync<BasketResponse>(HttpMethod.Get, $"/api/ViewModel/Basket/");
    }
    public async Task<bool> CheckBasketTransferred()
    {
        // Posts with no body and reads the reply as a bool instead of a BasketResponse.
        return await _httpClientCaller.SendAsync<bool>(HttpMethod.Post, $"/api/ViewModel/Basket/CheckBasketTransferred");
    }
    public async Task<BasketResponse> DeleteGuest(DeleteGuestRequest request)
    {
        return await _httpClientCaller.SendAsync<DeleteGuestRequest,BasketResponse>(HttpMethod.Post, $"/api/ViewModel/Basket/DeleteGuest",request);
    }
    public async Task<BasketResponse> ClearBasket()
    {
        return await _httpClientCaller.SendAsync<BasketResponse>(HttpMethod.Post, $"/api/ViewModel/Basket/ClearBasket");
    }
    public async Task<BasketResponse> AddProductsToBasket(GenericBasketRequest request)
    {
        return await _httpClientCaller.SendAsync<GenericBasketRequest,BasketResponse>(HttpMethod.Post, $"/api/ViewModel/Basket/AddProductsToBasket",request);
    }
    public async Task<BasketResponse> DeleteBasketLines(IEnumerable<string> lineIds)
    {
        return await _httpClientCaller.SendAsync<IEnumerable<string>,BasketResponse>(HttpMethod.Post, $"/api/ViewModel/Basket/DeleteBasketLines",lineIds);
    }
    public async Task<BasketResponse> DeleteBasketPaymentPlan(string? lineId)
    {
        // The line id travels in the query string of a DELETE rather than in a body.
        return await _httpClientCaller.SendAsync<BasketResponse>(HttpMethod.Delete, $"/api/ViewModel/Basket/BasketPaymentPlan?lineId={enc(lineId)}");
    }
    public async Task<BasketResponse>UpdateStartDate(UpdateFixedStartDateRequest request)
    {
        return await _httpClientCaller.SendAsync<UpdateFixedStartDateRequest,BasketResponse>(HttpMethod.Post, $"/api/ViewModel/Basket/UpdateStartDate",request);
    }
    public async Task<BasketResponse>UpdateRentalPackage(UpdateRentalPackageRequest request)
    {
        return await _httpClientCaller.SendAsync<UpdateRentalPackageRequest,BasketResponse>(HttpMethod.Post, $"/api/ViewModel/Basket/UpdateRentalPackage",request);
    }
}
