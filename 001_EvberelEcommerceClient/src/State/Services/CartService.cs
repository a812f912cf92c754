/*
 * Wraps the checkout guest-details and payment APIs for the client's cart screens. Each mutating
 * call follows one pattern: on success the returned BasketInfo is written into the shared basket
 * state and the CheckoutInfo is returned. On failure a warning banner shows the localized message
 * with the API errors joined by ", ", and null is returned. Deleting a guest or a product line
 * then reverses every stored-value payment still applied, and each reversal refreshes the basket
 * state again. UpdateStartDate and UpdateRentalPackage skip this pattern and hand back the raw
 * response, so callers must handle its errors themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.State.Services
{
    public class CartService
    {
        private readonly ICheckoutGuestDetailsApi _checkoutGuestDetailsApi;
        private readonly ICheckoutPaymentApi _checkoutPaymentApi;
        private readonly IEvberelBannerService _evberelBannerService;
        private readonly IStringLocalizer<CartService> _localizer;
        /// <summary>
        /// Shared basket state; every successful cart call below overwrites its item with the
        /// BasketInfo from the server response.
        /// </summary>
        private readonly IEvberelState _evberelState;
        private readonly IBootstrapState _bootstrapState;

        public CartService(ICheckoutGuestDetailsApi checkoutGuestDetailsApi,
            IEvberelBannerService evberelBannerService,
            IStringLocalizer<CartService> localizer,
            IEvberelState evberelState,
            ICheckoutPaymentApi checkoutPaymentApi, IBootstrapState bootstrapState)
        {
            _checkoutGuestDetailsApi = checkoutGuestDetailsApi;
            _evberelBannerService = evberelBannerService;
            _localizer = localizer;
            _evberelState = evberelState;
            _checkoutPaymentApi = checkoutPaymentApi;
            _bootstrapState = bootstrapState;
        }


        /// <summary>
        /// Sends the whole batch of answer and renter updates in one save-and-validate call and
        /// returns the validation info. On success it leaves the basket state untouched, unlike the
        /// other methods.
        /// </summary>
        public async Task<CheckoutValidationInfo> UpdateAndValidateCart(
            List<UpdateEProductAnswerAndRenterDetails> answerAndRenterDetailUpdates)
        {
            var result = await _checkoutGuestDetailsApi.SaveCartAndValidateCheckout(answerAndRenterDetailUpdates);
            if (result.Success)
            {
                return result.Result;
            }

            // The errors joined with ", " fill the {0} slot of the localized text, so errors "A"
            // and "B" give the "Unable to checkout" message ending in "A, B".
            _evberelBannerService.Open(new BannerRequest(_localizer["Unable to checkout: {0}", string.Join(", ", result.Errors.Select(e => e))],
                BannerVariant.Warning, 3000));
            return null;
        }

        /// <summary>
        /// Reloads the full checkout info and syncs the basket state from it. On failure it shows
        /// only the first error, and only when the error list is non-null and non-empty; otherwise
        /// it returns null with no banner.
        /// </summary>
        public async Task<CheckoutInfo> GetCart()
        {
            var result = await _checkoutGuestDetailsApi.GetCheckoutInfo();
            if (result.Success)
            {
                _evberelState.Basket.SetItem(result.Result.BasketInfo);
                return result.Result;
            }
            if(result.Errors != null && result.Errors.Any())
            {
                _evberelBannerService.Open(new BannerRequest(result.Errors.FirstOrDefault(), BannerVariant.Warning, 3000));
            }
            return null;
        }
        /// <summary>
        /// The nullable profile id, target guest reference and relationship id are passed through
        /// unchanged; the server decides how the guest is linked from whichever are set.
        /// </summary>
        public async Task<CheckoutInfo> AssociateGuestWithProfile(Guid sourceGuestReference, int? profileId, Guid? targetGuestReference, int? relationshipId)
        {
            var result = await _checkoutGuestDetailsApi.AssociateGuestWithProfile(new AssociateGuestWithProfileRequest
            {
                SourceGuestReference = sourceGuestReference,
                ProfileId = profileId,
                TargetGuestReference = targetGuestReference,
                RelationshipId = relationshipId
            });
            if (result.Success)
            {
                _evberelState.Basket.SetItem(result.Result.BasketInfo);
                return result.Result;
            }
            _evberelBannerService.Open(new BannerRequest(_localizer["Unable to update guest: {0}", string.Join(", ", result.Errors.Select(e => e))], BannerVariant.Warning, 3000));
            return null;
        }
        /// <summary>
        /// Links the guest to an existing person identified by a web code, under the given
        /// relationship.
        /// </summary>
        public async Task<CheckoutInfo> AssociateGuestWithWebCode(Guid reference, string webCode, int relationshipId)
        {
            var result = await _checkoutGuestDetailsApi.AssociateGuestWithWebCode(new AssociateGuestWithWebCodeRequest
            {
                GuestReference = reference,
                WebCode = webCode,
                RelationshipId = relationshipId
            });
            if (result.Success)
            {
                _evberelState.Basket.SetItem(result.Result.BasketInfo);
                return result.Result;
            }
            _evberelBannerService.Open(new BannerRequest(_localizer["Unable to update guest: {0}", string.Join(", ", result.Errors.Select(e => e))], BannerVariant.Warning, 3000));
            return null;
        }

        /// <summary>
        /// Creates a single new guest by sending a one-item list to the bulk create endpoint,
        /// copying the fields from guestCreation.
        /// </summary>
        public async Task<CheckoutInfo> AssociateGuestWithCreated(Guid reference, GuestCreationRequest guestCreation)
        {
            var result = await _checkoutGuestDetailsApi.CreateNewGuests(new List<GuestCreationRequest>
            {
                new()
                {
                    // The reference comes from the method argument, not from guestCreation, so the
                    // created guest replaces the guest slot the caller named.
                    GuestReference = reference,
                    FirstName = guestCreation.FirstName,
                    LastName = guestCreation.LastName,
                    RelationshipId = guestCreation.RelationshipId,
                    Address = guestCreation.Address,
                    DateOfBirth = guestCreation.DateOfBirth,
                    Email = guestCreation.Email,
                    GenderId = guestCreation.GenderId,
                    PhoneNumber = guestCreation.PhoneNumber,
                    PromoOptIn = guestCreation.PromoOptIn
                }
            });
            if (result.Success)
            {
                _evberelState.Basket.SetItem(result.Result.BasketInfo);
                return result.Result;
            }
            _evberelBannerService.Open(new BannerRequest(_localizer["Unable to create guest: {0}", string.Join(", ", result.Errors.Select(e => e))], BannerVariant.Warning, 3000));
            return null;
        }
        /// <summary>
        /// Deletes the guest, then reverses any stored-value payments left on the returned
        /// checkout.
        /// </summary>
        public async Task<CheckoutInfo> DeleteGuest(Guid guestReference)
        {
            var result = await _checkoutGuestDetailsApi.DeleteGuest(new DeleteGuestRequest
            {
                GuestReference = guestReference
            });
            if (result.Success)
            {
                _evberelState.Basket.SetItem(result.Result.BasketInfo);
                // The basket is set before the reversals, so the state reflects the deletion even
                // if a reversal fails. With no stored-value payments the reversal returns null and
                // the deletion result is returned instead.
                var revertedResult = await ReverseStoredValuePayments(result.Result.AppliedPayments);
                return revertedResult ?? result.Result;
            }
            _evberelBannerService.Open(new BannerRequest(_localizer["Unable to delete guest: {0}", string.Join(", ", result.Errors.Select(e => e))], BannerVariant.Warning, 3000));
            return null;
        }

        /// <summary>
        /// Removes the product line whose id is lindId, then reverses stored-value payments the
        /// same way DeleteGuest does.
        /// </summary>
        public async Task<CheckoutInfo> DeleteLine(string lindId)
        {
            var result = await _checkoutGuestDetailsApi.DeleteProductLine(lindId);
            if (result.Success)
            {
                _evberelState.Basket.SetItem(result.Result.BasketInfo);
                var revertedResult = await ReverseStoredValuePayments(result.Result.AppliedPayments);
                return revertedResult ?? result.Result;
            }
            _evberelBannerService.Open(new BannerRequest(_localizer["Unable to delete product line: {0}", string.Join(", ", result.Errors.Select(e => e))], BannerVariant.Warning, 3000));
            return null;
        }

        /// <summary>
        /// Wraps one guest's answers and renter details into a single update request.
        /// </summary>
        public async Task<CheckoutInfo> SaveQuestionnairesAnswersAndRenterDetails(Guid guestReference, List<GuestQuestionAnswer> answers, RenterDetails renterDetails)
        {
            var result = await _checkoutGuestDetailsApi.SubmitAnswersAndRenterDetails(new UpdateEProductAnswerAndRenterDetails
            {
                GuestReference = guestReference,
                Answers = answers,
                RenterDetails = renterDetails
            });
            if (result.Success)
            {
                _evberelState.Basket.SetItem(result.Result.BasketInfo);
                return result.Result;
            }
            _evberelBannerService.Open(new BannerRequest(_localizer["Unable to save questionnaires: {0}", string.Join(", ", result.Errors.Select(e => e))], BannerVariant.Warning, 3000));
            return null;
        }

        /// <summary>
        /// Maps every extra into one request list, so all the extras are added in a single API
        /// call.
        /// </summary>
        public async Task<CheckoutInfo> AddExtrasToBasket(List<EProductExtra> extras)
        {
            // Amount is sent only for DecimalInput extras and is null for every other type;
            // Quantity, id and type are always copied.
            var result = await
                _checkoutGuestDetailsApi.AddManyExtrasToBasket(
                    extras.Select(e =>
                        new ViewModel.Shared.Models.EExtra.AddExtrasRequest()
                        {
                            Quantity = e.Quantity,
                            Amount = e.Type == ViewModel.Shared.Models.EProduct.EProductExtraType.DecimalInput ? e.Amount : null,
                            EExtraId = e.ExtraId,
                            Type = e.Type
                        }).ToList());

            if (result.Success)
            {
                _evberelState.Basket.SetItem(result.Result.BasketInfo);
                return result.Result;
            }
            _evberelBannerService.Open(new BannerRequest(_localizer["Unable to add extras: {0}", string.Join(", ", result.Errors.Select(e => e))], BannerVariant.Warning, 3000));
            return null;
        }

        /// <summary>
        /// Reverses stored-value payments one at a time in list order and ignores every other
        /// payment type. currentPayments must not be null, because Where is called on it directly.
        /// After two successful reversals it returns the second reversal's checkout info. With an
        /// empty list or no stored-value payments it returns null.
        /// </summary>
        public async Task<CheckoutInfo> ReverseStoredValuePayments(List<PaymentInfo> currentPayments)
        {
            CheckoutResponse lastSuccessResult = null;
            foreach (var currentPayment in currentPayments.Where(cp => cp.PaymentType == Evberel.Core.Constants.PaymentType.StoredValue))
            {
                var result = await _checkoutPaymentApi.ReverseStoredValuePayment(new ReversePaymentRequest()
                {
                    PaymentId = currentPayment.Id
                });
                // Each success refreshes the basket, so the state tracks every reversal even if a
                // later one fails.
                if (result.Success)
                {
                    _evberelState.Basket.SetItem(result.Result.BasketInfo);
                    lastSuccessResult = result;
                }
                else
                {
                    // The first failure stops the loop, so later stored-value payments are not
                    // attempted and the failed response's Result is returned.
                    _evberelBannerService.Open(new BannerRequest(_localizer["Unable to reverse Stored Value payments: {0}", string.Join(", ", result.Errors.Select(e => e))], BannerVariant.Warning, 3000));
                    return result.Result;
                }
            }
            return lastSuccessResult?.Result;
        }

        /// <summary>
        /// Removes the payment plan from the given line and syncs the basket from the response.
        /// </summary>
        public async Task<CheckoutInfo> RemovePaymentPlan(string lineId)
        {
            var result = await _checkoutGuestDetailsApi.DeleteProductPaymentPlan(lineId);
            if (result.Success)
            {
                _evberelState.Basket.SetItem(result.Result.BasketInfo);
                return result.Result;
            }
            _evberelBannerService.Open(new BannerRequest(_localizer["Unable to remove PaymentPlan: {0}", string.Join(", ", result.Errors.Select(e => e))], BannerVariant.Warning, 3000));
            return null;
        }
        /// <summary>
        /// Passes the request straight through with no basket update or banner.
        /// </summary>
        public async Task<CheckoutResponse> UpdateStartDate(UpdateFixedStartDateRequest request)
        {
            return await _checkoutGuestDetailsApi.UpdateStartDate(request);
        }
        public async Task<CheckoutResponse> UpdateRentalPackage(UpdateRentalPackageRequest request)
        {
            return await _checkoutGuestDetailsApi.UpdateRentalPackage(request);
        }
    }
}
