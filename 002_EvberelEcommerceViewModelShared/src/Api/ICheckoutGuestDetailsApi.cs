/*
 * Checkout guest details contract. Every call except SaveCartAndValidateCheckout returns a
 * CheckoutResponse, so checkout state comes back after each edit to guests, lines, extras, start
 * dates, rental packages, answers or the billing address. Lines are addressed by string line ids,
 * and several operations have the same names as in IBasketApi but return checkout state instead of
 * basket state.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.EExtra;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface ICheckoutGuestDetailsApi
{
    /// <summary>
    /// Takes a batch of answer and renter updates, where SubmitAnswersAndRenterDetails takes only
    /// one. It returns a CheckoutValidationResponse rather than checkout state.
    /// </summary>
    Task<CheckoutValidationResponse> SaveCartAndValidateCheckout(List<UpdateEProductAnswerAndRenterDetails> answerAndRenterDetailUpdates);
    Task<CheckoutResponse> GetCheckoutInfo();
    Task<CheckoutResponse> DeleteGuest(DeleteGuestRequest request);
    Task<CheckoutResponse> DeleteProductLine(string lineId);
    Task<CheckoutResponse> DeleteProductPaymentPlan(string lineId);
    Task<CheckoutResponse> AddManyExtrasToBasket(List<AddExtrasRequest> request);
    Task<CheckoutResponse> CreateNewGuests(List<GuestCreationRequest> request);
    Task<CheckoutResponse> AssociateGuestWithProfile(AssociateGuestWithProfileRequest request);
    Task<CheckoutResponse> AssociateGuestWithWebCode(AssociateGuestWithWebCodeRequest request);
    Task<CheckoutResponse> SubmitAnswersAndRenterDetails(UpdateEProductAnswerAndRenterDetails request);
    Task<CheckoutResponse> UpdateStartDate(UpdateFixedStartDateRequest request);
    Task<CheckoutResponse> UpdateRentalPackage(UpdateRentalPackageRequest request);
    Task<CheckoutResponse> AssignBillingAddress(GuestBillingAddressRequest request);
}
