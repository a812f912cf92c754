/*
 * Sets up the checkout payment page and completes the payment. OnInitializedAsync reads bootstrap
 * settings and gets the cart, either from state persisted under "PaymentCart" or from the cart
 * service. SetPageVariables then works out balances, availability flags, the active payment type,
 * its provider client and the billing address. HandleGuestSubmit and HandleCompletePayment depend
 * on those fields (_checkoutResponse, _paymentProviderClient, _basketInfo) and on the guest
 * details form. A payment capture either sends the browser to the URL the provider returns, or
 * shows a banner and records the error against the payment type.
 */
using Blazored.SessionStorage;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core;
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Enums;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.Client.Shared.Components.Modals;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Exceptions;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay;
using Markdig.Syntax;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.Essentials.Client.Services;
using TraderX.Core.SEOModule.Shared.Helpers;

namespace Evberel.Ecommerce.Client.Pages.Checkout
{
    public partial class Payment
    {
        protected override async Task OnInitializedAsync()
        {
            // HandleCompletePayment validates against this context when no lead guest is set, so
            // the guest details model must exist before any submit.
            _anonymousGuestOrderDetailsContext = new EditContext(_anonymousGuestOrderDetails);
            _bootstrap = _bootstrapState.Bootstrap.GetItem();
            _storedValueSettings = _bootstrap.StoredValueSettings;
            // When the configured alias is null or empty, the localized "Stored Value" text is
            // used instead.
            _storedValueName = string.IsNullOrEmpty(_storedValueSettings?.StoredValueAlias) ? _localizer["Stored Value"] : _storedValueSettings.StoredValueAlias;
            _paymentSettings = _bootstrap.PaymentSettings;
            _afterpayConfiguration = _bootstrap.AfterpayConfiguration;

            // Australia and New Zealand are matched by lower-cased name and sorted descending, so
            // New Zealand comes first. Union then adds every country sorted by name and drops
            // duplicates, so those two appear once, at the top.
            _countries = _bootstrap?.Countries.Where(w => w.Name.ToLower() == "australia" || w.Name.ToLower() == "new zealand")
              .OrderByDescending(o => o.Name)
              .ToList().Union(_bootstrap?.Countries.OrderBy(s => s.Name)).ToList();
            _guestProfileEditSettings = _bootstrap.GuestProfileEditSettings;
            _paymentPlanSettings = _bootstrap.PaymentPlanSettings;
            _enableTermsAndConditions = _bootstrap.CentralizedSettings.EnableTermsAndConditions;
            _enableNewsLetterSubscription = _bootstrap.CentralizedSettings.EnableNewsLetterSubscription;
            _enableStoredValuePayment = _bootstrap.CentralizedSettings.EnableStoredValuePayment;
            _enabledPaymentProviderClients = _paymentProviderClientFactory.EnabledPaymentProviders();
            _multipleCreditCardProvidersEnabled = _paymentProviderClientFactory.MultipleCreditCardProvidersEnabled;

            // A cart taken from persisted prerender state is used as is, and the cart service is
            // called only when nothing was stored under that key.
            if (!_persistingState.TryTakeFromJson("PaymentCart", out CheckoutInfo? checkoutInfo))
            {
                _checkoutResponse = await _cartService.GetCart();
            }
            else
            {
                _checkoutResponse = checkoutInfo;
            }

            if (_checkoutResponse is not null)
            {
                // An empty basket sends the user home and skips SetPageVariables, so balances and
                // the provider client are not set.
                if (_checkoutResponse.BasketInfo.IsEmpty)
                {
                    _navigationManager.NavigateHome();
                }
                else
                {
                    await SetPageVariables(_checkoutResponse);
                }
            }

            // This runs whether or not a cart was loaded.
            HandleHostedPaymentErrors();

            // Guest services mode is fetched only when the JS runtime supports in-process calls;
            // otherwise _guestServicesMode keeps its existing value.
            if (_jsRuntime is IJSInProcessRuntime)
            {
                _guestServicesMode = await _gsService.GetGuestServiceModeState();
            }

            // Persist is registered so state can be written under the persisting key; the returned
            // subscription is kept in persistingSubscription.
            persistingSubscription = _persistingState.RegisterOnPersisting(Persist);
            // The page shows its Initializing content until the page monitor has finished once.
            _activityMonitor.OnActiveTaskCompleted();
        }

        /// <summary>
        /// Copies the checkout response into page fields in a set order. The balance and stored
        /// value are computed before they feed the Afterpay check and the shared state, and the
        /// provider client is chosen before the billing address rules and the surcharge flag use
        /// it.
        /// </summary>
        private async Task SetPageVariables(CheckoutInfo checkoutInfo)
        {
            if (checkoutInfo is null)
            {
                return;
            }

            _checkoutResponse = checkoutInfo;
            // With any payment plan, the full basket total counts as outstanding. For example, a
            // total of 500 with 100 due now gives 500; with no plans it gives 100.
            _outstandingBalance = _checkoutResponse.BasketInfo.BasketPaymentPlans.Count > 0 ? _checkoutResponse.BasketInfo.Total : _checkoutResponse.OutstandingBalanceDueNow;
            _currentPayments = _checkoutResponse.AppliedPayments;
            // Once stored value has been applied as a payment, the balance left in the transaction
            // is shown instead of the account balance.
            _storedValueBalance = _checkoutResponse.AppliedPayments.Any(p => p.PaymentType == PaymentType.StoredValue) ? _checkoutResponse.StoredValueTransactionBalance : _checkoutResponse.StoredValueBalance;
            _displayStoredValueBalance = _checkoutResponse.DisplayStoredValueBalance;

            _evberelState.StoredValue.SetItem(_storedValueBalance);
            _promoCode = _checkoutResponse.BasketInfo.PromoCode;
            _promoCodeMode = string.IsNullOrEmpty(_promoCode) ? PromoCodeMode.Apply : PromoCodeMode.Remove;
            _basketInfo = _checkoutResponse.BasketInfo;
            _evberelState.Basket.SetItem(_basketInfo);
            // Both limits are inclusive. With a minimum of 1 and a maximum of 2000, a balance of
            // exactly 2000 qualifies, but only if the response also allows ButtonCheckout.
            _afterpayAvailable = _outstandingBalance >= _afterpayConfiguration.AfterpayMinimumAmount && _outstandingBalance <= _afterpayConfiguration.AfterpayMaximumAmount && _checkoutResponse.AvailablePaymentMethods.Contains(PaymentType.ButtonCheckout);
            _onlineEftposAvailable = _checkoutResponse.AvailablePaymentMethods.Contains(PaymentType.OnlineEftpos);
            _afterpaybuyer = MapToAfterpayGuestProfile(_checkoutResponse.LeadGuestProfile);
            _existingAfterpaybuyer = _checkoutResponse.LeadGuestProfile;
            // DefaultPaymentType picks the starting type from the server's selection, and the
            // factory then supplies the matching provider client, which may be null.
            _activePaymentType = DefaultPaymentType(_checkoutResponse.SelectedPaymentType);
            _paymentProviderClient = _paymentProviderClientFactory.PaymentProvider(_activePaymentType);

            if (_checkoutResponse?.BasketInfo.TotalPaymentPlan is not null)
            {
                PopulatePaymentPlanDetails(_checkoutResponse.LeadGuestProfile);
            }

            _guestBillingAddress = await _billingAddressApi.GetBillingAddressInfo();

            // Mandatory billing fields are applied only when a provider client exists and has
            // billing address settings.
            if (_paymentProviderClient?.BillingAddressSettings is BillingAddressSettings billingAddrSettings)
            {
                _guestBillingAddress.SetBillingAddressMandatoryFields(billingAddrSettings);
            }

            // The lifted comparisons give false when the response is null, so the flag is simply
            // off.
            _showSurchargeInfo = (_checkoutResponse?.SurchargeRate > 0 && _checkoutResponse?.OrderTotalSurchargeAmountBaseAndInclusive > 0) ;

            // The due-now surcharge is shown only for a credit card provider, and only when
            // both the rate and the surcharge amount are above zero.
            _showDueNowSurcharge = ((_paymentProviderClient?.PaymentProviderType == PaymentProviderType.CreditCard) && (_checkoutResponse?.SurchargeRate > 0 && _checkoutResponse?.DueNowSurchargeFullAmount > 0));

            StateHasChanged();
        }

        /// <summary>
        /// With no lead guest, valid form details are copied onto the Afterpay buyer. If the form
        /// is invalid, the payment type goes back to the default and a banner shows for 3000 ms.
        /// Nothing happens when a lead guest is set.
        /// </summary>
        private async Task HandleGuestSubmit()
        {
            if (!_leadGuestSet)
            {
                if (_anonymousGuestOrderDetailsForm?.EditContext?.Validate() == true)
                {
                    _afterpaybuyer.FirstName = _anonymousGuestOrderDetails.FirstName;
                    _afterpaybuyer.LastName = _anonymousGuestOrderDetails.LastName;
                    _afterpaybuyer.ContactEmail = _anonymousGuestOrderDetails.Email;
                }
                else
                {
                    _activePaymentType = DefaultPaymentType();
                    _bannerService.Open(new BannerRequest() { BannerVariant = BannerVariant.Secondary, Message = _localizer["Please complete the guest details"], Timeout = 3000 });
                }
            }
        }

        /// <summary>
        /// Asks the user to confirm before paying. The answer is true only when the modal returns
        /// the boolean true, after a 300 ms pause; cancelling, closing or any other result gives
        /// false.
        /// </summary>
        private async Task<bool> ContinueToPayment(bool hasBalanceDue)
        {
            var result = await _modalService.Open(
               new ModalRequest(
                   contentType: typeof(PaymentPlanContinueToPaymentModal),
                   isCancelable: true,
                   focused: true,
                   parameters: new()
                   {
                            { nameof(PaymentPlanContinueToPaymentModal.Title), _localizer["Important"].Value },
                            { nameof(PaymentPlanContinueToPaymentModal.ActionText), _localizer["Continue To Payment"].Value },
                            { nameof(PaymentPlanContinueToPaymentModal.CancelText), _localizer["Cancel Payment"].Value },
                            { nameof(PaymentPlanContinueToPaymentModal.HasBalanceDue), hasBalanceDue }
                   }
               ));

            if (result.Result is bool confirmed && confirmed)
            {
                await Task.Delay(300);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Chooses how to capture the payment. With a lead guest, an anonymous capture is used only
        /// when guest services mode is on and the basket has no lead guest name; otherwise it is a
        /// normal capture. With no lead guest, it is an anonymous capture, but only when the form
        /// validates.
        /// </summary>
        private async Task HandleCompletePayment()
        {
            PaymentResponse response = new();

            if (_leadGuestSet)
            {
                if (_guestServicesMode != null && _guestServicesMode.Enabled && string.IsNullOrEmpty(_basketInfo.LeadGuestName))
                {
                    try
                    {
                        if (_anonymousGuestOrderDetailsForm.EditContext.Validate())
                        {
                            response = await _paymentProviderClient.CaptureAnonymousPayment(_anonymousGuestOrderDetails, _checkoutResponse.OutstandingBalanceDueNow);
                        }
                        else
                        {
                            // The invalid-form case is thrown into the catch below, so it shares
                            // the banner-and-return path with errors from the provider.
                            throw new BadRequestException("Please enter contact information before you proceed.");
                        }
                    }
                    catch (BadRequestException ex)
                    {
                        // The banner shows the first error message, or an empty string when there
                        // is none, and the method returns before any navigation.
                        _bannerService.Open(new BannerRequest() { BannerVariant = BannerVariant.Secondary, Message = ex.ErrorResponse.Errors.FirstOrDefault()?.Message ?? "" });
                        return;
                    }
                }
                else
                {
                    response = await _paymentProviderClient.CapturePayment(_checkoutResponse.OutstandingBalanceDueNow);
                }
            }
            else if (_anonymousGuestOrderDetailsContext.Validate())
            {
                try
                {
                    response = await _paymentProviderClient.CaptureAnonymousPayment(_anonymousGuestOrderDetails, _checkoutResponse.OutstandingBalanceDueNow);
                }
                catch (BadRequestException ex)
                {
                    _bannerService.Open(new BannerRequest() { BannerVariant = BannerVariant.Secondary, Message = ex.ErrorResponse.Errors.FirstOrDefault()?.Message ?? "" });
                    return;
                }
            }

            // A "Cancel" result skips both navigation and error reporting.
            if (response.Result != "Cancel")
            {
                if (response.Success)
                {
                    await GAEventSetPaymentType(_paymentProviderClient.Description, _outstandingBalance);
                    // On success, the result string is the navigation target.
                    _navigationManager.NavigateTo(response.Result, false, false);
                }
                else
                {
                    // The CryptoFailure error is swapped for a localized retry message before the
                    // banner shows it.
                    if (response.Errors.FirstOrDefault()?.ToString() == CryptoFailure)
                    {
                        response.Errors[0] = _localizer["Payment declined due to processing error. Please try again"];
                    }

                    _bannerService.Open(response.Errors.FirstOrDefault() ?? "An unexpected error has occurred.", BannerVariant.Secondary);

                    // The shown message is also stored against the provider's payment type in
                    // _paymentProviderErrors.
                    _paymentProviderErrors.Add(_paymentProviderClient.PaymentType, response.Errors.FirstOrDefault() ?? "An unexpected error has occurred.");
                }
            }
        }
    }
}
