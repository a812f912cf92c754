/*
 * Client-side coordinator for basket changes: each public mutation first asks whether guest
 * services has transferred the cart, then calls the basket API, writes the returned basket into
 * the shared `_evberelState.Basket` store and reports the change to Google Analytics. Removal
 * paths (clear, delete line, delete guest) first reverse any stored-value payments already applied
 * at checkout, and return that reversal's outcome as their own result unless the basket call
 * itself fails. Line differences for analytics are found by taking line ids before and after the
 * API call, so the snapshot must be taken before `SetBasket` replaces the stored basket. The
 * up-sell cookie is dropped whenever the basket ends up empty.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.State.Services;

public class BasketService
{
    /// <summary>
    /// Shared state holding the current basket and guest services mode; other components read the
    /// basket from here after `SetBasket` updates it.
    /// </summary>
    private readonly IEvberelState _evberelState;
    private readonly IBasketApi _basketApi;
    private readonly ICheckoutGuestDetailsApi _checkoutGuestDetailsApi;
    private readonly ICheckoutPaymentApi _checkoutPaymentApi;
    private readonly IGoogleAnalyticService _googleAnalyticService;
    private readonly IStringLocalizer<BasketService> _localizer;
    private readonly IBootstrapState _bootstrapState;
    private readonly IEvberelModalService _evberelModalService;
    private readonly GuestServicesService _guestServicesService;
    private readonly CookieStorageService _cookieStorageService;

    public BasketService(IEvberelState evberelState, IBasketApi basketApi,
        ICheckoutGuestDetailsApi checkoutGuestDetailsApi, ICheckoutPaymentApi checkoutPaymentApi,
        IGoogleAnalyticService googleAnalyticService, IStringLocalizer<BasketService> localizer,
        IBootstrapState bootstrapState, IEvberelModalService evberelModalService, GuestServicesService guestServicesService,
        CookieStorageService cookieStorageService)
    {
        _evberelState = evberelState;
        _basketApi = basketApi;
        _checkoutGuestDetailsApi = checkoutGuestDetailsApi;
        _checkoutPaymentApi = checkoutPaymentApi;
        _googleAnalyticService = googleAnalyticService;
        _localizer = localizer;
        _bootstrapState = bootstrapState;
        _evberelModalService = evberelModalService;
        _guestServicesService = guestServicesService;
        _cookieStorageService = cookieStorageService;
    }
    
    /// <summary>
    /// Subscribers learn whether an add succeeded; it fires only when `OnAddedToCart` is called,
    /// not from the add methods in this class.
    /// </summary>
    public EventHandler<bool>? AddedToCart;
    public void OnAddedToCart(bool success)
    {
        AddedToCart?.Invoke(this, success);
    }

    /// <summary>
    /// Falls back to an empty list when no basket is stored or it has no guest list, so callers can
    /// enumerate without null checks.
    /// </summary>
    public IEnumerable<BasketGuestInfo> GetBasketGuests()
    {
        return _evberelState.Basket.GetItem()?.GuestInfos ?? new List<BasketGuestInfo>();
    }
    /// <summary>
    /// Only checked while guest services mode is enabled; otherwise it returns false without
    /// calling the API.
    /// </summary>
    public async Task<bool> CheckBasketTransferred()
    {
        var guestServicesMode = _evberelState.GuestServicesMode.GetItem();
        if (guestServicesMode?.Enabled ?? false)
        {
            var basketTransferred = await _basketApi.CheckBasketTransferred();
            if (basketTransferred)
            {
                var result = await _evberelModalService.Open(new ModalRequest(typeof(ActionModal), true, showHeader: true, new Dictionary<string, object?>
                {
                    { nameof(ActionModal.Title), _localizer["Cart Transferred"].Value },
                    { nameof(ActionModal.Content), _localizer["The cart you are currently helping with has been transferred. Please release the cart and inquire about the new order reference from the guest"].Value },
                    { nameof(ActionModal.HideCancel), true },
                    { nameof(ActionModal.ActionText), _localizer["Release Cart"].Value},
                }));
                // The modal's result is cast to bool, so it is expected to hold a bool whenever
                // the dialog was not cancelled; only a true choice releases the basket.
                if (!result.Cancelled)
                {
                    if ((bool)result.Result!)
                    {
                        await _guestServicesService.ReleaseBasket(true);
                    }
                }
            }
            // The transferred flag is returned whatever the user chose in the modal, so callers
            // abort their change even if the cart was not released.
            return basketTransferred;
        }

        return false;
    }

    public async Task<ModifiedBasketResult> ClearBasket()
    {
        if (await CheckBasketTransferred())
        {
            // Early exits after a transfer return a false flag with an empty message, the same
            // shape `ReverseStoredValuePayments` uses when there is nothing to report.
            return new ModifiedBasketResult(false, BasketStatus.NoError, "");
        }
        // Stored-value payments are reversed before the basket is cleared, and this reversal
        // result becomes the method's return value if the clear succeeds.
        var response = await ReverseStoredValuePayments();

        // The remove-from-cart event lists every current line and is sent before the clear call,
        // so it is recorded even if the API then fails.
        var lines = GAHelper.ExtractLines(_evberelState.Basket.GetItem());
        _googleAnalyticService.CreateEvent(new GAEventRemoveFromCart(lines, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem())));
        var result = await _basketApi.ClearBasket();
        
        if (!result.Success)
        {
            return new ModifiedBasketResult(true, BasketStatus.Error, string.Join(", ", result.Errors));

        }

        SetBasket(result);

        // Clearing always leaves an empty basket, so the up-sell marker is removed unconditionally
        // here, unlike the delete paths which check `TotalItems`.
        _cookieStorageService.RemoveUpSellPresent();
        
        return response;
    }

    public async Task<ModifiedBasketResult> DeleteLine(string lineId)
    {
        if (await CheckBasketTransferred())
        {
            return new ModifiedBasketResult(false, BasketStatus.NoError, "");
        }
        // Materialised with `ToList` so the pre-delete line set is kept after `SetBasket` swaps in
        // the new basket.
        var lines = GAHelper.ExtractLines(_evberelState.Basket.GetItem()).ToList();
        
        var response = await ReverseStoredValuePayments();

        var result = await _basketApi.DeleteBasketLines(new List<string>{lineId});
        if (!result.Success)
        {
            return new ModifiedBasketResult(true, BasketStatus.Error, string.Join(", ", result.Errors));
        }
        SetBasket(result);
        var newLines = GAHelper.ExtractLines(_evberelState.Basket.GetItem()).ToList();
        // Removed lines are those whose `LineId` no longer appears: before A, B, C and after A, C
        // gives just B.
        var removedLines = lines.Where(l => !newLines.Exists(nl => nl.LineId == l.LineId)).ToList();
        _googleAnalyticService.CreateEvent(new GAEventRemoveFromCart(removedLines, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem())));

        // Only an emptied basket drops the up-sell cookie; a basket with lines left keeps it.
        if (result.Result.TotalItems == 0)
        {
            _cookieStorageService.RemoveUpSellPresent();
        }

        return response;
    }

    public async Task<ModifiedBasketResult> DeleteGuest(Guid reference)
    {
        if (await CheckBasketTransferred())
        {
            return new ModifiedBasketResult(false, BasketStatus.NoError, "");
        }
        // Deleting a guest can remove several lines at once, so the before/after comparison below
        // may report more than one removed line.
        var lines = GAHelper.ExtractLines(_evberelState.Basket.GetItem());
        
        var response = await ReverseStoredValuePayments();

        var result = await _basketApi.DeleteGuest(new DeleteGuestRequest
        {
            GuestReference = reference
        });
        if (!result.Success)
        {
            return new ModifiedBasketResult(true, BasketStatus.Error, string.Join(", ", result.Errors));
        }
        SetBasket(result);
        
        var newLines = GAHelper.ExtractLines(_evberelState.Basket.GetItem()).ToList();
        var removedLines = lines.Where(l => !newLines.Exists(nl => nl.LineId == l.LineId)).ToList();
        _googleAnalyticService.CreateEvent(new GAEventRemoveFromCart(removedLines, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem())));

        if (result.Result.TotalItems == 0)
        {
            _cookieStorageService.RemoveUpSellPresent();
        }
        
        return response;
    }

    public async Task<AddedProductResult> AddProducts(GenericBasketRequest request)
    {
        // A null request or an empty request list is rejected before any transfer check or API
        // call.
        if (request?.GenericRequests == null || !request.GenericRequests.Any())
        {
            return new AddedProductResult(false, BasketStatus.NoError, "No Product Selected");
        }

        if (await CheckBasketTransferred())
        {
            return new AddedProductResult(false, BasketStatus.NoError, "");
        }

        // Used only when no basket is stored yet; API failures use `GetErrorReason` instead.
        var unexpectedErrorMessage = _bootstrapState.Bootstrap.GetItem().Settings.BasketUnexpectedErrorMessage;

        var currentBasket = _evberelState.Basket.GetItem();
        if (currentBasket == null)
        {
            return new AddedProductResult(false, BasketStatus.Error, unexpectedErrorMessage);
        }

        var basketGuests = currentBasket.GuestInfos;

        foreach (var genericRequest in request.GenericRequests)
        {
            // Requests without a guest reference are resolved by matching `CoreGuestId` to a
            // basket guest's `Id`; if no guest matches, the reference stays at its default and the
            // request is sent as is.
            if (genericRequest.GuestReference == default)
            {
                if (genericRequest.CoreGuestId != null)
                {
                    var basketGuest = basketGuests.FirstOrDefault(x=> x.Id == genericRequest.CoreGuestId);
                    if (basketGuest != null)
                    {
                        genericRequest.GuestReference = basketGuest.Reference;
                    }
                }
            }
        }
        
        // Line ids of the basket before the add, later used to pick out only the newly created
        // lines.
        var existingLines = GAHelper.ExtractLines(currentBasket).Select(l => l.LineId);
        
        var response = await _basketApi.AddProductsToBasket(request);
        
        // `SetBasket` runs before the success check, so a failed add still updates the stored
        // basket whenever the response carries a result.
        SetBasket(response);
        
        if (!response.Success)
        {
            // Placeholder errors are passed on so the caller can show them against individual
            // guests.
            return new AddedProductResult(false, BasketStatus.Error, GetErrorReason(response), response.PlaceholderErrors);
        }

        var newLines = GAHelper.ExtractLines(_evberelState.Basket.GetItem()).Where(l => !existingLines.Contains(l.LineId)).ToList();
        // The event value is the sum of `LineTotalWithoutAdminFee` over new lines only; two new
        // lines of 40 and 60 give 100.
        _googleAnalyticService.CreateEvent(new GAEventAddToCart(newLines, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem()), newLines.Sum(l => l.LineTotalWithoutAdminFee)));


        return new AddedProductResult(true, BasketStatus.NoError, "");
    }

    public async Task<ModifiedBasketResult> RemovePaymentPlanLine(string lineId)
    {
        if (await CheckBasketTransferred())
        {
            return new ModifiedBasketResult(false, BasketStatus.NoError, "");
        }

        // Payment-plan removal, start-date and rental-package changes skip stored-value reversal
        // and analytics; they only store the returned basket and report success or the joined
        // errors.
        var response = await _basketApi.DeleteBasketPaymentPlan(lineId);
        SetBasket(response);

        return response.Success ? new ModifiedBasketResult(true, BasketStatus.NoError, _localizer["Payment Plan Has Been Removed"]) : new ModifiedBasketResult(true, BasketStatus.Error, _localizer["Unable to remove Payment Plan: {0}", string.Join(", ", response.Errors)]);
    }

    public async Task<ModifiedBasketResult> UpdateStartDate(UpdateFixedStartDateRequest request)
    {
        if (await CheckBasketTransferred())
        {
            return new ModifiedBasketResult(false, BasketStatus.NoError, "");
        }

        var response = await _basketApi.UpdateStartDate(request);
        SetBasket(response);
        
        return response.Success ? new ModifiedBasketResult(true, BasketStatus.NoError, _localizer["Start Date has been changed."]) : new ModifiedBasketResult(true, BasketStatus.Error, _localizer["Unable to change Start Date: {0}", string.Join(", ", response.Errors)]);
    }

    public async Task<ModifiedBasketResult> UpdateRentalPackage(UpdateRentalPackageRequest request)
    {
        if (await CheckBasketTransferred())
        {
            return new ModifiedBasketResult(false, BasketStatus.NoError, "");
        }

        var response = await _basketApi.UpdateRentalPackage(request);
        SetBasket(response);

        return response.Success ? new ModifiedBasketResult(true, BasketStatus.NoError, _localizer["Rental package has been changed."]) : new ModifiedBasketResult(true, BasketStatus.Error,  _localizer["Unable to change Rental Package: {0}", string.Join(", ", response.Errors)]);
    }

    /// <summary>
    /// A response with a result is stored even when it reports failure, so the client keeps the
    /// server's latest view of the basket.
    /// </summary>
    private void SetBasket(BasketResponse? basketResponse)
    {
        if (basketResponse.Success || basketResponse.Result is not null)
        {
            _evberelState.Basket.SetItem(basketResponse.Result);
        }
    }

    public async Task<ModifiedBasketResult> ReverseStoredValuePayments()
    {
        // If checkout info cannot be fetched, no reversal is attempted and no message is returned.
        var result = await _checkoutGuestDetailsApi.GetCheckoutInfo();
        if (!result.Success)
        {
            return new ModifiedBasketResult(false, BasketStatus.NoError, "");
        }
        var appliedPayments = result.Result.AppliedPayments;
        if (appliedPayments == null || !appliedPayments.Any())
        {
            return new ModifiedBasketResult(false, BasketStatus.NoError, "");
        }
        
        // Every stored-value payment is reversed in turn; the method returns from inside the loop
        // on the first failure. Payments of other types are skipped.
        var reversed = false;
        foreach (var appliedPayment in appliedPayments)
        {
            if (appliedPayment.PaymentType == PaymentType.StoredValue)
            {
                var response = await _checkoutPaymentApi.ReverseStoredValuePayment(new ReversePaymentRequest
                {
                    PaymentId = appliedPayment.Id
                });

                if (response.Success)
                {
                    reversed = true;
                    continue;
                }

                // Payments reversed before this failure stay reversed; the error message lists
                // only the failing call's errors.
                return new ModifiedBasketResult(true, BasketStatus.Error, _localizer["Unable to reverse Stored Value payments: {0}", string.Join(", ", response.Errors)]);
                
            }
        }

        // The success message appears only if at least one stored-value payment was reversed; a
        // basket paid only by other payment types falls through to the empty result.
        if (reversed)
        {
            return new ModifiedBasketResult(true, BasketStatus.NoError, _localizer["All Stored Value payments have been reversed."]);
        }

        return new ModifiedBasketResult(false, BasketStatus.NoError, "");
    }

    /// <summary>
    /// Error text is chosen in priority order: joined general errors, then a single placeholder
    /// message, then a generic message.
    /// </summary>
    private string GetErrorReason(BasketResponse result)
    {
        string error = _localizer["Something went wrong adding to cart"].Value;
        if (result.Errors != null && result.Errors.Any())
        {
            error = string.Join(", ", result.Errors);
        }
        else if (result.PlaceholderErrors != null && result.PlaceholderErrors.Any())
        {
            // A lone placeholder message is returned as is only when there is exactly one
            // placeholder entry holding exactly one message; one guest with two messages, or two
            // guests, gets the generic text pointing at the per-guest errors.
            if (result.PlaceholderErrors.Count() == 1)
            {
                if (result.PlaceholderErrors.First().Value.Count() == 1)
                {
                    error = result.PlaceholderErrors.First().Value.FirstOrDefault();
                    return error;
                }
                
            }
            error = _localizer["Something went wrong adding to cart. See errors against the guests for more information"].Value;
        }

        return error;
    }
}
