/*
 * Handles card payments for the TriCardDog type by asking the guest for card details in a modal
 * and sending them to the server. Every payment path calls CaptureCreditCardDetails, which opens
 * CreditCardDetailsModal with the amount and returns null when the guest cancels. A null makes the
 * caller return a cancelled response without calling any API. Checkout captures, anonymous or not,
 * first run ValidateBeforeCapturingPayment against the checkout API and stop with an "Error"
 * response if it reports messages; stored-value top-ups and card changes for payment plan
 * instalments skip that check. Enabled flags and billing rules are read on each access from
 * centralized settings captured at construction.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Pages.CreditCardDetails;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.State;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.PaymentProviders
{
    public class TriCardDogPaymentProviderClient : IPaymentProviderClient
    {
        private readonly CentralizedSettingsInfo _centralizedSettingsInfo;
        private readonly ICheckoutPaymentApi _checkoutPaymentApi;
        private readonly IAccountPaymentPlanApi _accountPaymentPlanApi;
        private readonly IEvberelModalService _modalService;
        private decimal _surcharge;

        public TriCardDogPaymentProviderClient(
            IBootstrapState bootstrapState,
            ICheckoutPaymentApi checkoutPaymentApi,
            IAccountPaymentPlanApi accountPaymentPlanApi,
            IEvberelModalService modalService)
        {
            _centralizedSettingsInfo = bootstrapState.Bootstrap.GetItem().CentralizedSettings;
            // The surcharge is fixed to the default credit card surcharge rate when the client is
            // built, so later changes to bootstrap state do not reach it.
            _surcharge = bootstrapState.Bootstrap.GetItem().DefaultCreditCardSurchargeSettings.DefaultSurchargeRate;
            _checkoutPaymentApi = checkoutPaymentApi;
            _accountPaymentPlanApi = accountPaymentPlanApi;
            _modalService = modalService;
        }

        public int DisplayOrder => 2;
        public PaymentType PaymentType => PaymentType.TriCardDog;
        public PaymentProviderType PaymentProviderType => PaymentProviderType.CreditCard;
        public string Description => "TRI Credit/Debit Card";
        public string ShortDescription => "TRI";
        public bool IsEnabled => _centralizedSettingsInfo.TriCardDogSettings.Enabled;
        public bool AllowStoredValueTopUp => _centralizedSettingsInfo.TriCardDogSettings.AllowStoredValueTopUp;
        public bool AllowPaymentPlanCardCapture => _centralizedSettingsInfo.TriCardDogSettings.AllowPaymentPlanCapture;
        public bool BillingAddressRequired => _centralizedSettingsInfo.TriCardDogSettings.BillingAddressRequired;
        public decimal Surcharge => _surcharge;
        public BillingAddressSettings BillingAddressSettings => _centralizedSettingsInfo.TriCardDogSettings.Mandatory;

        public string AssistText { get; }

        /// <summary>
        /// The card modal is shown a zero amount here. Cancelling yields Success false with
        /// Cancelled true, and no request is sent.
        /// </summary>
        public async Task<InitializePaymentServiceResponse> Authorize(List<int> selectedInstallmentIds, GuestBillingAddressRequest billingAddressRequest = null)
        {
            var creditCardDetails = await CaptureCreditCardDetails(decimal.Zero);
            if (creditCardDetails != null)
            {
                var request = new ChangeCardForSelectedInstalmentsRequest
                {
                    InstallmentIds = selectedInstallmentIds,
                    ProviderKind = "TriCardDogService",
                    CreditCardDetails = creditCardDetails,
                    BillingAddressRequest = BillingAddressRequired ? billingAddressRequest : null
                };
                return await _accountPaymentPlanApi.ChangeCardForSelectedInstallments(request);
            }
            return new InitializePaymentServiceResponse
            {
                Success = false,
                Cancelled = true
            };
        }

        /// <summary>
        /// Follows the same flow as CapturePayment, but the request carries the anonymous guest's
        /// order details and is flagged Anonymous.
        /// </summary>
        public async Task<PaymentResponse> CaptureAnonymousPayment(PayAnonymouslyRequest _anonymousGuestOrderDetails, decimal amountToPay)
        {
            var validationError = await ValidateBeforeCapturingPayment();
            // The validator returns an empty list when checkout is valid; the null-conditional
            // check also treats a null result as valid.
            if (validationError?.Any() == true)
            {
                return new PaymentResponse
                {
                    Result = "Error",
                    Errors = validationError
                };
            }
            var creditCardDetails = await CaptureCreditCardDetails(amountToPay);
            if (creditCardDetails != null)
            {
                return await _checkoutPaymentApi.CapturePayment(new CapturePaymentRequest
                {
                    PaymentType = PaymentType,
                    CreditCardDetails = creditCardDetails,
                    PayAnonymouslyRequest = _anonymousGuestOrderDetails,
                    Anonymous = true,
                });
            }
            // The guest closed the card modal, so the result is "Cancel" with no errors and
            // nothing is sent to the API.
            return new PaymentResponse
            {
                Result = "Cancel"
            };
        }

        public async Task<PaymentResponse> CapturePayment(decimal amountToPay)
        {
            var validationError = await ValidateBeforeCapturingPayment();
            if (validationError?.Any() == true)
            {
                return new PaymentResponse
                {
                    Result = "Error",
                    Errors = validationError
                };
            }
            var creditCardDetails = await CaptureCreditCardDetails(amountToPay);
            if (creditCardDetails != null)
            {
                return await _checkoutPaymentApi.CapturePayment(new CapturePaymentRequest
                {
                    PaymentType = PaymentType,
                    CreditCardDetails = creditCardDetails,
                    Anonymous = false,
                    StoredValueTopUp = false
                });
            }
            return new PaymentResponse
            {
                Result = "Cancel"
            };
        }

        /// <summary>
        /// Skips checkout validation. The captured card details are also written onto the caller's
        /// request object, but the capture request sent uses only its OrderId, with
        /// StoredValueTopUp set.
        /// </summary>
        public async Task<PaymentResponse> TopUpStoredValue(StoredValueTopUpRequest storedValueTopUpRequest, decimal amountToPay)
        {
            var creditCardDetails = await CaptureCreditCardDetails(amountToPay);
            if (creditCardDetails != null)
            {
                storedValueTopUpRequest.CreditCardDetails = creditCardDetails;

                return await _checkoutPaymentApi.CapturePayment(new CapturePaymentRequest
                {
                    PaymentType = PaymentType,
                    CreditCardDetails = creditCardDetails,
                    OrderId = storedValueTopUpRequest.OrderId,
                    StoredValueTopUp = true
                });
            }
            return new PaymentResponse
            {
                Result = "Cancel"
            };
        }

        private async Task<List<string>> ValidateBeforeCapturingPayment()
        {
            var validationResult = await _checkoutPaymentApi.ValidateCheckout();

            // On a successful call the messages come from the result's error entries; on a failed
            // call the response's own Errors are used instead.
            var validationMessages = validationResult.Success
                ? validationResult.Result.Errors.Select(e => e.Error).ToList()
                : validationResult.Errors;

            if (validationMessages.Any())
            {
                // All messages are merged into one string, so two messages "A" and "B" give the
                // single entry "Cannot complete the order. A B".
                return new List<string> { "Cannot complete the order. " + string.Join(' ', validationMessages) };
            }
            return new List<string>();
        }

        private async Task<CreditCardDetails> CaptureCreditCardDetails(decimal amountToPay)
        {
            // The amount is passed under the name of the modal's AmountToPay parameter, so the
            // component receives it as that parameter.
            ModalResult modalResult = await _modalService.Open(new ModalRequest(
                typeof(CreditCardDetailsModal),
                true,
                true,
                parameters: new Dictionary<string, object>
                {
                    { nameof(CreditCardDetailsModal.AmountToPay), amountToPay }
                }));

            if (modalResult.Cancelled)
            {
                return null;
            }

            // A non-null result of another type throws InvalidCastException. A null result returns
            // null, which callers treat the same as a cancel.
            return (CreditCardDetails)modalResult.Result;
        }
    }
}
