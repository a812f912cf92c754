/*
 * Drives the checkout guest-details steps against the view-model API. Every public method forwards
 * to the injected IHttpClientCaller with a fixed verb and a path under CheckoutGuestDetails, and
 * all except SaveCartAndValidateCheckout return a CheckoutResponse. Calls that carry data send
 * their request object or list as a POST body. DeleteProductLine and DeleteProductPaymentPlan
 * instead put the line id into the query string through enc and use DELETE. GetCheckoutInfo is a
 * GET with no body. The only field is the caller, so this class imposes no order of calls.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System.Web;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.EExtra;
using TraderX.Core.Shared;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients;

public class CheckoutGuestDetailsApiClient:ICheckoutGuestDetailsApi
{
    private readonly IHttpClientCaller _httpClientCaller;

    public CheckoutGuestDetailsApiClient(IHttpClientCaller httpClientCaller)
    {
        _httpClientCaller = httpClientCaller;
    }
    /// <summary>
    /// URL-encodes the value's ToString form for use as a query value, so "10/2" becomes "10%2f2".
    /// </summary>
    private string enc(object value)
    {
        return HttpUtility.UrlEncode(value.ToString());
    }

    /// <summary>
    /// Sends every answer and renter-details update as one list body, and reads back a
    /// CheckoutValidationResponse instead of the CheckoutResponse the other calls return.
    /// </summary>
    public async Task<CheckoutValidationResponse> SaveCartAndValidateCheckout(List<UpdateEProductAnswerAndRenterDetails> answerAndRenterDetailUpdates)
    {
        return await _httpClientCaller.SendAsync<List<UpdateEProductAnswerAndRenterDetails>, CheckoutValidationResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/SaveCartAndValidateCheckout", answerAndRenterDetailUpdates);
    }
    
    public async Task<CheckoutResponse> GetCheckoutInfo()
    {
        return await _httpClientCaller.SendAsync<CheckoutResponse>(HttpMethod.Get, $"/api/ViewModel/CheckoutGuestDetails/CheckoutInfo");
    }

    /// <summary>
    /// Uses POST with a DeleteGuestRequest body rather than DELETE, like the basket client's call
    /// of the same name, but returns a CheckoutResponse.
    /// </summary>
    public async Task<CheckoutResponse> DeleteGuest(DeleteGuestRequest request)
    {
        return await _httpClientCaller.SendAsync<DeleteGuestRequest,CheckoutResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/DeleteGuest",request);
    }
    /// <summary>
    /// Removes a line by its id passed in the query string, not in a body; DeleteProductPaymentPlan
    /// below follows the same pattern.
    /// </summary>
    public async Task<CheckoutResponse> DeleteProductLine(string? lineId)
    {
        return await _httpClientCaller.SendAsync<CheckoutResponse>(HttpMethod.Delete, $"/api/ViewModel/CheckoutGuestDetails/ProductLine?lineId={enc(lineId)}");
    }

    public async Task<CheckoutResponse> DeleteProductPaymentPlan(string lineId)
    {
        return await _httpClientCaller.SendAsync<CheckoutResponse>(HttpMethod.Delete,$"/api/ViewModel/CheckoutGuestDetails/ProductPaymentPlan?lineId={enc(lineId)}");
    }
    /// <summary>
    /// Batches all the extras into one list body, so a single round trip adds them and a single
    /// CheckoutResponse comes back for the whole batch.
    /// </summary>
    public async Task<CheckoutResponse> AddManyExtrasToBasket(List<AddExtrasRequest> request)
    {
        return await _httpClientCaller.SendAsync<List<AddExtrasRequest>,CheckoutResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/AddManyExtrasToBasket",request);
    }
    public async Task<CheckoutResponse>CreateNewGuests(List<GuestCreationRequest> request)
    {
        return await _httpClientCaller.SendAsync<List<GuestCreationRequest>,CheckoutResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/NewGuests",request);
    }
    public async Task<CheckoutResponse>AssociateGuestWithProfile(AssociateGuestWithProfileRequest request)
    {
        return await _httpClientCaller.SendAsync<AssociateGuestWithProfileRequest,CheckoutResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/AssociateGuestWithProfile",request);
    }
    public async Task<CheckoutResponse>AssociateGuestWithWebCode(AssociateGuestWithWebCodeRequest request)
    {
        return await _httpClientCaller.SendAsync<AssociateGuestWithWebCodeRequest,CheckoutResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/AssociateGuestWithWebCode",request);
    }
    /// <summary>
    /// Single-item counterpart of the list sent by SaveCartAndValidateCheckout; it returns a
    /// CheckoutResponse rather than a CheckoutValidationResponse.
    /// </summary>
    public async Task<CheckoutResponse>SubmitAnswersAndRenterDetails(UpdateEProductAnswerAndRenterDetails request)
    {
        return await _httpClientCaller.SendAsync<UpdateEProductAnswerAndRenterDetails,CheckoutResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/SubmitAnswersAndRenterDetails",request);
    }
    public async Task<CheckoutResponse>UpdateStartDate(UpdateFixedStartDateRequest request)
    {
        return await _httpClientCaller.SendAsync<UpdateFixedStartDateRequest,CheckoutResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/UpdateStartDate",request);
    }
    public async Task<CheckoutResponse>UpdateRentalPackage(UpdateRentalPackageRequest request)
    {
        return await _httpClientCaller.SendAsync<UpdateRentalPackageRequest,CheckoutResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/UpdateRentalPackage",request);
    }
    public async Task<CheckoutResponse> AssignBillingAddress(GuestBillingAddressRequest request)
    {
        return await _httpClientCaller.SendAsync<GuestBillingAddressRequest,CheckoutResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutGuestDetails/AssignBillingAddress",request);
    }
}
