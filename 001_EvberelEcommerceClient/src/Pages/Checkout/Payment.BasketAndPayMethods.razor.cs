using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazored.SessionStorage;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Pages.Checkout.Components;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Primitives;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Checkout
{
    public partial class Payment
    {
        [Parameter]
        public string AfterpayStatus { get; set; }

        [CascadingParameter]
        private Task<AuthenticationState> ExistingCascadedAuthenticationState { get; set; }

        private EditForm _anonymousGuestOrderDetailsForm { get; set; }

        private bool _leadGuestSet
        {
            // There is no null check here, unlike the property below, so this must not be read
            // before _checkoutResponse is set.
            get { return _checkoutResponse.HasLeadGuest; }
        }

        private bool _showOutstandingWorldlineTransactionMessage
        {
            get { return _checkoutResponse?.HasPendingWorldlinePayment ?? false; }
        }

        private EvberelPaymentPlanGuestProfile _paymentPlanBuyer { get; set; }

        private bool _paymentPlansPresent
        {
            // _basketInfo must be loaded before this is read.
            get { return _basketInfo.BasketPaymentPlans.Count > 0; }
        }

        /// <summary>
        /// A disclosure statement is captured exactly when the basket has payment plans.
        /// </summary>
        private bool _captureDisclosureStatement
        {
            get { return _paymentPlansPresent; }
        }

        private bool _paymentPlanGuestAllDetailsValid { get; set; }

        private GuestDetailsCaptureForm _guestDetailsCaptureForm { get;  set; }

        private bool _isProcessing { get; set; }

        private GuestServicesMode _guestServicesMode { get; set; }

#if PAYMENT_OTHER_VERSION
        protected override async Task OnInitializedAsync()
        {
            _anonymousGuestOrderDetailsContext = new EditContext(_anonymousGuestOrderDetails);
            await _activityMonitor.RunTask(InitializePage());
            // Registration happens after initialization, so Persist only sees a fully loaded page.
            persistingSubscription = _persistingState.RegisterOnPersisting(Persist);
            await base.OnInitializedAsync();
        }
#endif

        private string GetPaymentProviderOptionTestID(IPaymentProviderClient paymentProviderClient)
        {
            return $"payment-option-${paymentProviderClient.PaymentProviderType}-${paymentProviderClient.PaymentType}".ToLower();
        }

#if PAYMENT_OTHER_VERSION
        private async Task InitializePage()
        {
            _basketInfo = await _cartService.GetBasketInfo();
            _paymentProviderErrors = new();

            // This must follow the dictionary creation above, because it adds to
            // _paymentProviderErrors.
            HandleHostedPaymentErrors();

            var checkoutResponse = await _cartService.GetCheckoutInfo(true);
            // SingleOrDefault throws if more than one client has the CreditCard payment type.
            var creditCardPaymentProvider = _paymentProviderClients
            .SingleOrDefault(p => p.PaymentType == PaymentType.CreditCard) as CreditCardPaymentProviderClient;
            await creditCardPaymentProvider.HandlePageAttached(checkoutResponse.BasketInfo.TotalAmount);

            await SetPageVariables(checkoutResponse);

            _enableStoredValuePayment = await _cartService.HasStoredValueAccount();

            _storedValueName = (await _cartService.GetStoredValueAccountResponse()).Name;

            _afterpaybuyer = new AfterpayGuestProfile();

            // Afterpay is offered only when the checkout enables the Afterpay provider and
            // IsEvberelPlus() is false.
            _afterpayAvailable = _checkoutResponse.GetEnabledPaymentProviders().Contains(PaymentProviderType.Afterpay) && !IsEvberelPlus();
        }
#endif

        private void HandleHostedPaymentErrors()
        {
            var @params = QueryHelpers.ParseQuery(new Uri(_navigationManager.Uri).Query);
            var paymentError = @params.TryGetValue("payment_error", out var error);
            var paymentType = @params.TryGetValue("payment_type", out var type);
            var errorValue = error.FirstOrDefault();
            // An error is recorded only when payment_error is present and payment_type parses as a
            // PaymentType. A missing payment_type yields null, which fails the parse, so no banner
            // is shown.
            if (errorValue != null && Enum.TryParse(typeof(PaymentType), type.FirstOrDefault(), out object paymentTypeValue))
            {
                _paymentProviderErrors.Add((PaymentType)paymentTypeValue, errorValue);
                _bannerService.Open(errorValue, BannerVariant.Warning);
            }
        }

        /// <summary>
        /// Preference order: the saved type if it is still offered, then the first enabled credit
        /// card provider's type, then Afterpay, then stored value. A saved StoredValue counts only
        /// while the stored value account is enabled. ExternalPaymentProvider is returned even when
        /// no other option is enabled. For example, with saved Afterpay that is no longer offered
        /// and a credit card client enabled, the credit card type wins.
        /// </summary>
        private PaymentType DefaultPaymentType(PaymentType? savedPaymentType = null)
        {
            if (savedPaymentType != null && ((_enableStoredValuePayment && savedPaymentType == PaymentType.StoredValue) ||
                _enabledPaymentProviderClients.Any(c => c.PaymentType == savedPaymentType)))
            {
                return savedPaymentType.Value;
            }
            var creditCardClient = _enabledPaymentProviderClients.FirstOrDefault(c => c.PaymentProviderType == PaymentProviderType.CreditCard);
            if (creditCardClient != null)
            {
                return creditCardClient.PaymentType;
            }
            if (_afterpayAvailable)
            {
                return PaymentType.Afterpay;
            }
            if (_enableStoredValuePayment)
            {
                return PaymentType.StoredValue;
            }
            return PaymentType.ExternalPaymentProvider;
        }

        private async Task RemoveBasketLineItem(LineType lineType)
        {
            switch (lineType.EProductType)
            {
                case EProductType.RequiredProduct:
                case EProductType.OrderLevelRequiredProduct:
                    {
                        var line = _checkoutResponse.BasketInfo.GuestInfos.SelectMany(g => g.Lines).FirstOrDefault(l => l.LineId == lineType.LineId);
                        if (line == null)
                        {
                            // A line id not found among guest lines is retried as an add-on. This
                            // recursion ends because the AddOn case never recurses.
                            await RemoveBasketLineItem(new LineType { EProductType = EProductType.AddOn, LineId = lineType.LineId, HasReservations = lineType.HasReservations });
                            break;
                        }
                        if (line != null && !string.IsNullOrEmpty(line.LineId))
                        {
                            var modalResult = await OpenLineRemovalConfirmationModal(line.ProductName, lineType.HasReservations, line.IsTieredPriceProduct, line.AddOns.Any());

                            if (!modalResult.Cancelled)
                            {
                                await DeleteProductLine(line.LineId);
                            }
                        }
                        break;
                    }
                case EProductType.TicketProduct:
                    {
                        var ticketLine = _checkoutResponse.BasketInfo.TicketInfo.Lines.FirstOrDefault(t => t.LineId == lineType.LineId);
                        if (ticketLine != null)
                        {
                            var modalResult = await OpenLineRemovalConfirmationModal(ticketLine.ProductName, lineType.HasReservations, ticketLine.IsTieredPriceProduct, ticketLine.AddOns.Any());
                            if (!modalResult.Cancelled)
                            {
                                await DeleteProductLine(ticketLine.LineId);
                            }
                        }
                        break;
                    }
                case EProductType.Extra:
                    {
                        var extraLine = _checkoutResponse.BasketInfo.ExtrasInfo.Lines.
                                                                    FirstOrDefault(a => a.LineId == lineType.LineId);
                        if (extraLine != null && !string.IsNullOrEmpty(extraLine.LineId))
                        {
                            // Extras and add-ons take the reservation flag from their own
                            // Reservations. Required and ticket lines use the flag passed in.
                            // Product types with no case do nothing.
                            var hasReservations = extraLine.Reservations != null && extraLine.Reservations.Any();
                            var modalResult = await OpenLineRemovalConfirmationModal(extraLine.ProductName, hasReservations, extraLine.IsTieredPriceProduct, false);

                            if (!modalResult.Cancelled)
                            {
                                await DeleteProductLine(extraLine.LineId);
                            }
                        }
                        break;
                    }
                case EProductType.AddOn:
                    {
                        var addonLine = _checkoutResponse.BasketInfo.GuestInfos.SelectMany(g => g.Lines)
                                                                               .SelectMany(l => l.AddOns)
                                                                               .FirstOrDefault(a => a.LineId == lineType.LineId);
                        if (addonLine != null && !string.IsNullOrEmpty(addonLine.LineId))
                        {
                            var hasReservations = addonLine.Reservations != null && addonLine.Reservations.Any();
                            var modalResult = await OpenLineRemovalConfirmationModal(addonLine.ProductName, hasReservations, addonLine.IsTieredPriceProduct, false);
                            if (!modalResult.Cancelled)
                            {
                                await DeleteProductLine(addonLine.LineId);
                            }
                        }
                        break;
                    }
            }
        }

        private async Task RemoveGuestFromBasket(Guid guestReference, bool hasReservations)
        {
            CheckoutInfo checkoutResponse = null;

            // An empty reference or an unknown guest does nothing, and no modal is shown.
            if (guestReference != Guid.Empty)
            {
                var billableGuest = _checkoutResponse.BasketInfo.GuestInfos.FirstOrDefault(g => g.Reference == guestReference);
                if (billableGuest != null)
                {
                    var header = _warningMessageService.GetGuestRemovalWarningHeader();
                    // The guest's label is used when no first name is present.
                    var guestToRemove = !string.IsNullOrEmpty(billableGuest.FirstName) ? billableGuest.FirstName : billableGuest.Label;
                    var body = _warningMessageService.GetGuestRemovalWarningBody(guestToRemove, hasReservations);
                    // Deletion happens only after confirmation, and the page is refreshed only
                    // when the delete returns a response.
                    var success = !(await OpenGuestRemovalConfirmationModal(header, body)).Cancelled;
                    if (success)
                    {
                        checkoutResponse = await _paymentMonitor.RunTask(_cartService.DeleteGuest(guestReference));
                        success = checkoutResponse != null;
                    }
                    if (success)
                    {
                        // The upsell marker is cleared only when the deletion leaves the basket
                        // empty.
                        if (checkoutResponse.BasketInfo.TotalItems == 0)
                        {
                            _cookieStorageService.RemoveUpSellPresent();
                        }
                        await SetPageVariables(checkoutResponse);
                    }
                }
            }
        }

        private async Task DeleteProductLine(string lineId)
        {
            var checkoutResponse = await _paymentMonitor.RunTask(_cartService.DeleteLine(lineId));
            if (checkoutResponse != null)
            {
                if (checkoutResponse.BasketInfo.TotalItems == 0)
                {
                    _cookieStorageService.RemoveUpSellPresent();
                }
                await SetPageVariables(checkoutResponse);
            }
        }

        private async Task OnPaymentPlanRemoved(string lineId)
        {
            var response = await _paymentMonitor.RunTask(_cartService.RemovePaymentPlan(lineId));
            if (response != null)
            {
                _bannerService.Open(new BannerRequest(_localizer["Successfully Removed Payment Plan"], BannerVariant.Success, 3000));
                await SetPageVariables(response);
            }
        }

        private async Task<ModalResult> OpenLineRemovalConfirmationModal(string productName, bool hasReservation, bool isTieredPriceProduct, bool hasAddon)
        {
            string warningBody = string.Empty;

            if (hasAddon)
            {
                warningBody = _warningMessageService.GetAddonWarningBody();
            }

            var lineInfo = new BasketLineInfo { ProductName = productName, IsTieredPriceProduct = isTieredPriceProduct };
            // Reservation wording is used only for products that are not tiered-price.
            var header = _warningMessageService.GetProductRemovalWarningHeader(lineInfo, hasReservation && !isTieredPriceProduct);
            var body = _warningMessageService.GetProductRemovalWarningBody(lineInfo, hasReservation && !isTieredPriceProduct);
            // The `== true` comparison yields no reversal warning when _currentPayments is null or
            // holds no stored value payment.
            string storeValueReversalText = _currentPayments?.Select(p => p.PaymentType).Contains(PaymentType.StoredValue) == true ? _warningMessageService.GetStoredValueReversalWarningMessage() : "";

            var modalParameters = new Dictionary<string, object>()
            {
                { "Title", header },
                { "Content", body },
                { "AddonContent", warningBody },
                { "WarningContent", storeValueReversalText },
                { "ActionText", _localizer["Remove"].Value },
            };

            var modalRequest = new ModalRequest(typeof(Components.ReviewAndPayPromptModal), true, true, modalParameters);
            return await _modalService.Open(modalRequest);
        }

        private async Task<ModalResult> OpenGuestRemovalConfirmationModal(string title, string message)
        {
            string storeValueReversalText = _currentPayments?.Select(p => p.PaymentType).Contains(PaymentType.StoredValue) == true ? _warningMessageService.GetStoredValueReversalWarningMessage() : "";
            var modalParameters = new Dictionary<string, object>()
            {
                { "Title", title },
                { "Content", message },
                { "WarningContent", storeValueReversalText },
                { "ActionText", _localizer["Remove"].Value },
            };

            var modalRequest = new ModalRequest(typeof(Components.ReviewAndPayPromptModal), true, true, modalParameters);
            return await _modalService.Open(modalRequest);
        }

#if PAYMENT_OTHER_VERSION
        private async Task<bool> OpenPaymentPlanContinueModal(bool hasBalanceDue)
        {
            // A balance due selects the FlexPlus justification, and PaymentPlan is used otherwise.
            var justificationType = hasBalanceDue ? JustificationType.FlexPlus : JustificationType.PaymentPlan;
            var modalParameters = new Dictionary<string, object>()
            {
                {ModalComponentRenderer.ModalContentType, typeof(PaymentPlanContinueModal) },
                {nameof(PaymentPlanContinueModal.OnContinueCallback), async () => { } },
                {nameof(PaymentPlanContinueModal.HasBalanceDue), hasBalanceDue},
                {nameof(PaymentPlanContinueModal.JustificationType), justificationType},
                {nameof(PaymentPlanContinueModal.CreatePaymentPlanRequest), CreatePaymentPlanRequest()}
            };
            var modalRequest = new ModalRequest(typeof(ModalComponentRenderer), parameters: modalParameters);
            var result = await _modalService.Open(modalRequest);
            return !(result.Cancelled);
        }
#endif

        private async Task HandlePayWithStoredValue(decimal amount)
        {
            await _paymentMonitor.RunTask(PayWithStoredValue(amount));
        }

        private async Task PayWithStoredValue(decimal amount)
        {
            try
            {
                var request = new PayUsingStoredValueRequest { Amount = amount };
                var response = await _checkoutPaymentApi.PayUsingStoredValue(request);
                if (response.Success)
                {
                    await _googleAnalyticService.CreateEvent(new GAEventAddPaymentInfo(_basketInfo, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem()), amount, "Stored Value"));
                    _checkoutResponse = response.Result;
                    // This runs after _checkoutResponse is replaced, so the reset sees the
                    // post-payment state.
                    await ResetPaymentType();
                    StateHasChanged();
                    _bannerService.Open(_storedValueName + _localizer[" payment successful."], Evberel.Components.Client.BannerVariant.Success);
                }
                else
                {
                    // Provider errors are joined with a bare comma into a single banner.
                    var errorMessage = string.Join(',', response.Errors);
                    StateHasChanged();
                    _bannerService.Open(errorMessage, Evberel.Components.Client.BannerVariant.Warning);
                }
            }
            catch (Exception)
            {
                _bannerService.Open(_localizer["An error occurred while processing your payment."], Evberel.Components.Client.BannerVariant.Warning);
            }
        }

        private void PopulatePaymentPlanDetails(SimpleGuestProfile leadGuestProfile)
        {
            // Without a lead guest, a valid anonymous form copies name and email into the existing
            // _paymentPlanBuyer, which must already be non-null. If the form is missing or
            // invalid, the buyer is reset to an empty profile. _paymentPlanGuestAllDetailsValid is
            // updated only in the lead guest branch.
            if (!_leadGuestSet)
            {
                // A missing form or edit context gives null, which GetValueOrDefault treats as
                // invalid.
                var isFormValid = _anonymousGuestOrderDetailsForm?.EditContext?.Validate();
                if (isFormValid.GetValueOrDefault())
                {
                    _paymentPlanBuyer.FirstName = _anonymousGuestOrderDetails?.FirstName;
                    _paymentPlanBuyer.LastName = _anonymousGuestOrderDetails?.LastName;
                    _paymentPlanBuyer.ContactEmail = _anonymousGuestOrderDetails?.Email;
                }
                else
                {
                    _paymentPlanBuyer = new EvberelPaymentPlanGuestProfile();
                }
            }
            else
            {
                _paymentPlanBuyer = MapToEvberelPaymentPlanGuestProfile(leadGuestProfile);
                _paymentPlanGuestAllDetailsValid = ValidateExistingGuestDetails(_paymentPlanBuyer);
            }
        }

        private async Task AfterpayDetailsOpened()
        {
            // The flag is set and rendered before loading, so the UI can reflect the processing
            // state during the await.
            _isProcessing = true;
            StateHasChanged();
            await _activityMonitor.RunTask(HandleGuestSubmit());
            _isProcessing = false;
            StateHasChanged();
        }

        private async Task HandlePayWithAfterpay()
        {
            // Buyer data reaches the provider client only after the Afterpay form validates.
            if (_afterpayDetailsForm.Validate())
            {
                _paymentProviderValidationMessage = string.Empty;
                _paymentProviderClient.LoadAdditionalData(_afterpaybuyer);
                await _paymentSelectionMonitor.RunTask(HandleCompletePayment());
            }
            else
            {
                _paymentProviderValidationMessage = _localizer["Please enter required fields"];
                _bannerService.Open(_paymentProviderValidationMessage, Evberel.Components.Client.BannerVariant.Warning);
            }
            StateHasChanged();
        }

        private async Task HandlePayWithOnlineEftpos()
        {
            _paymentProviderValidationMessage = string.Empty;
            await _paymentSelectionMonitor.RunTask(HandleCompletePayment());
        }

#if PAYMENT_OTHER_VERSION
        private async Task PayWithPaymentProvider()
        {
            // Payments are set and the basket is re-read before the deposit check, so the check
            // and the analytics events below use the current basket rather than the one loaded
            // with the page.
            await SetPayments();
            // Accommodates possible addition of upsell since this page was first visited
            _basketInfo = await _cartService.GetBasketInfo();
            bool success;
            // When the deposit is not covered, no metadata is requested and no provider is called.
            // State is still saved and the page refreshed below.
            if (!_isPaymentPlanDepositRequiredAmountPaid())
            {
                _bannerService.Open(_localizer["The amount paid does not cover the deposit amount."],
                    Evberel.Components.Client.BannerVariant.Warning);
                success = false;
            }
            else
            {
                var response = await _checkoutPaymentApi.GetPaymentMetadata();
                await ResetPaymentType();

                var claims = (await ExistingCascadedAuthenticationState).User;
                // The lead guest is set only for unauthenticated users, and only when the
                // anonymous details form exists.
                if (claims.Identity?.IsAuthenticated is false && _anonymousGuestOrderDetailsForm is not null)
                {
                    var isFormValid = _anonymousGuestOrderDetailsForm.EditContext.Validate();
                    // Set the lead guest when an anonymous guest proceeds to payment
                    if (isFormValid)
                    {
                        var itemSaved = await _googleAnalyticService.CreateEvent(new GAEventProceedToPayment(_basketInfo, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem())));
                        var setLeadGuestResult = await _cartService.SetLeadGuest(_anonymousGuestOrderDetails);
                        if (setLeadGuestResult == null)
                        {
                            // This banner uses a display value of 20000, longer than the 3000
                            // given to the payment plan removal banner.
                            _bannerService.Open(_localizer["An error has occurred. Please try again later"],
                                Evberel.Components.Client.BannerVariant.Warning, 20000);
                            // This early return skips SaveState and the page refresh, so the page
                            // keeps its previous checkout response.
                            return;
                        }

                        // Item2 replaces the checkout response that is passed to the provider
                        // below, so the lead guest just set is included in the payment.
                        _checkoutResponse = setLeadGuestResult.Item2;
                    }
                    else
                    {
                        _bannerService.Open(_localizer["Please complete the highlighted fields."],
                            Evberel.Components.Client.BannerVariant.Warning);
                        return;
                    }
                }

                var paymentProviderResult =
                    await _paymentProviderClient.PayWithPaymentProvider(response, _checkoutResponse, true);
                success = paymentProviderResult.Success;
                if (success)
                {
                    if (paymentProviderResult.PaymentApprovalCaptured)
                    {
                        // Analytics events are sent only after approval is captured. Navigation
                        // then goes to the bootstrap's after-payment route when one is configured,
                        // and to the thank-you page otherwise.
                        UpdateCheckoutResponse(paymentProviderResult.CheckoutResponse);
                        await _googleAnalyticService.CreateEvent(new GAEventAddPaymentInfo(_basketInfo, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem()), _paymentProviderClient.PaymentType));
                        var GAEventPurchase = new GAEventPurchase(_basketInfo, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem()));
                        await _googleAnalyticService.CreateEvent(GAEventPurchase);
                        var GAEventBeginCheckout = new GAEventBeginCheckout(_basketInfo, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem()));
                        await _googleAnalyticService.CreateEvent(GAEventBeginCheckout);

                        if (!string.IsNullOrEmpty(_bootstrapState.Bootstrap.GetItem().AfterPaymentClientRoute))
                        {
                            _navigationManager.NavigateTo(_bootstrapState.Bootstrap.GetItem().AfterPaymentClientRoute);
                        }
                        else
                        {
                            _navigationManager.NavigateTo(Endpoints.Checkout.ThankYou);
                        }
                    }
                    else
                    {
                        _activityMonitor.OnActiveTaskCompleted();
                        await _googleAnalyticService.CreateEvent(new GAEventAddPaymentInfo(_basketInfo, GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem()), _paymentProviderClient.PaymentType)); 
                        _navigationManager.NavigateTo(paymentProviderResult.RedirectUrl);
                        return;
                    }
                }
                else
                {
                    // The provider's own rejection reason is shown when it has text. Otherwise a
                    // generic localized message is shown.
                    if (!string.IsNullOrWhiteSpace(paymentProviderResult.RejectionReason))
                    {
                        _bannerService.Open(paymentProviderResult.RejectionReason, Evberel.Components.Client.BannerVariant.Warning);
                    }
                    else
                    {
                        _bannerService.Open(_localizer["An error occurred while processing your payment."], Evberel.Components.Client.BannerVariant.Warning);
                    }
                }

            }

            // This also runs after the approval-captured navigation above, because that branch
            // does not return.
            await SaveState(_localizer["Saving state..."]);
            await SetPageVariables();

            // A re-render is forced only on failure. On success the page navigates away.
            if (!success)
            {
                StateHasChanged();
            }
        }
#endif

        private async Task RemoveStoredValuePayment()
        {
            // All current payments are passed for reversal. A null response leaves the page as it
            // was.
            var response = await _paymentMonitor.RunTask(_cartService.ReverseStoredValuePayments(_currentPayments.ToList()));
            if (response != null)
            {
                await SetPageVariables(response);
            }
        }
    }
}
