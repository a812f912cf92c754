/*
 * Handles Windcave card payments without collecting card details in the client. Each method sends
 * a request naming the Windcave payment type to a server API and returns that API's response
 * unchanged. The amount parameter is discarded in every method, so no amount reaches the API from
 * this client. Enabled state, billing rules and payment plan flags are read from centralized
 * settings captured at construction. DisplayOrder 1 puts Windcave first in the factory's ordered
 * list.
 */
using Evberel.Core.Constants;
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
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.PaymentProviders
{
    public class WindcavePaymentProviderClient : IPaymentProviderClient
    {
        private readonly CentralizedSettingsInfo _centralizedSettingsInfo;
        private readonly ICheckoutPaymentApi _checkoutPaymentApi;
        private readonly IAccountPaymentPlanApi _accountPaymentPlanApi;
        private decimal _surcharge;

        public WindcavePaymentProviderClient(
            IBootstrapState bootstrapState,
            ICheckoutPaymentApi checkoutPaymentApi,
            IAccountPaymentPlanApi accountPaymentPlanApi)
        {
            _centralizedSettingsInfo = bootstrapState.Bootstrap.GetItem().CentralizedSettings;
            // The surcharge is taken once from the default credit card surcharge rate and is not
            // read again.
            _surcharge = bootstrapState.Bootstrap.GetItem().DefaultCreditCardSurchargeSettings.DefaultSurchargeRate;
            _checkoutPaymentApi = checkoutPaymentApi;
            _accountPaymentPlanApi = accountPaymentPlanApi;
        }

        public int DisplayOrder => 1;
        public PaymentType PaymentType => PaymentType.Windcave;
        public PaymentProviderType PaymentProviderType => PaymentProviderType.CreditCard;
        public string Description => "Windcave Credit/Debit Card";
        public string ShortDescription => "Windcave";
        public bool IsEnabled => _centralizedSettingsInfo.WindcaveSettings.Enabled;
        public bool BillingAddressRequired => _centralizedSettingsInfo.WindcaveSettings.BillingAddressRequired;
        public BillingAddressSettings BillingAddressSettings => _centralizedSettingsInfo.WindcaveSettings.Mandatory;
        public bool AllowStoredValueTopUp => _centralizedSettingsInfo.WindcaveSettings.AllowStoredValueTopUp;
        public bool AllowPaymentPlanCardCapture => _centralizedSettingsInfo.WindcaveSettings.AllowPaymentPlanCapture;
        public string AssistText { get; }
        public decimal Surcharge => _surcharge;

        /// <summary>
        /// Unlike the TriCardDog client, this opens no card modal and sends no card details; the
        /// request carries only the provider kind and the instalments.
        /// </summary>
        public async Task<InitializePaymentServiceResponse> Authorize(List<int> selectedInstallmentIds, GuestBillingAddressRequest billingAddressRequest = null)
        {
            var request = new ChangeCardForSelectedInstalmentsRequest
            {
                InstallmentIds = selectedInstallmentIds,
                ProviderKind = "WindcavePaymentService",
                BillingAddressRequest = BillingAddressRequired ? billingAddressRequest : null
            };
            return await _accountPaymentPlanApi.ChangeCardForSelectedInstallments(request);
        }

        /// <summary>
        /// Sends the anonymous guest's order details flagged Anonymous, and no checkout validation
        /// runs first.
        /// </summary>
        public async Task<PaymentResponse> CaptureAnonymousPayment(PayAnonymouslyRequest _anonymousGuestOrderDetails, decimal _ = 0)
        {
            return await _checkoutPaymentApi.CapturePayment(new CapturePaymentRequest
            {
                PaymentType = PaymentType,
                PayAnonymouslyRequest = _anonymousGuestOrderDetails,
                Anonymous = true,
            });
        }

        public async Task<PaymentResponse> CapturePayment(decimal _ = 0)
        {
            // The request carries only the payment type; every other field keeps its default.
            return await _checkoutPaymentApi.CapturePayment(new CapturePaymentRequest { PaymentType = PaymentType });
        }

        public async Task<PaymentResponse> TopUpStoredValue(StoredValueTopUpRequest storedValueTopUpRequest, decimal _ = 0)
        {
            // Only the OrderId is taken from the top-up request, together with the
            // StoredValueTopUp flag.
            return await _checkoutPaymentApi.CapturePayment(new CapturePaymentRequest
            {
                PaymentType = PaymentType,
                OrderId = storedValueTopUpRequest.OrderId,
                StoredValueTopUp = true
            });
        }
    }
}
