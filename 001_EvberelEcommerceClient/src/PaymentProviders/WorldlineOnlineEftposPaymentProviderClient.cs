/*
 * Offers Worldline online EFTPOS as a non-card option. Each payment method asks a dedicated
 * Worldline API to create a checkout and returns the redirect URL as the payment result. Any
 * exception from those calls becomes an error response carrying the exception message, so callers
 * get a PaymentResponse instead of a thrown exception. Display texts and flags come from
 * centralized settings captured at construction and are read on each access.
 */
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;
using Evberel.Ecommerce.ViewModel.Shared.State;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.PaymentProviders
{
    public class WorldlineOnlineEftposPaymentProviderClient : IPaymentProviderClient
    {
        private readonly IWorldlineOnlineEftposApi _worldlineOnlineEftposApi;
        private readonly ViewModel.Shared.Models.ReleaseModels.CentralizedSettingsInfo _centralizedSettings;

        public WorldlineOnlineEftposPaymentProviderClient(
            IWorldlineOnlineEftposApi worldlineOnlineEftposApi,
            IBootstrapState bootstrapState)
        {
            _worldlineOnlineEftposApi = worldlineOnlineEftposApi;
            _centralizedSettings = bootstrapState.Bootstrap.GetItem().CentralizedSettings;
        }

        /// <summary>
        /// Shares DisplayOrder 3 with Afterpay, so their relative order in the factory list follows
        /// registration order.
        /// </summary>
        public int DisplayOrder => 3;
        public PaymentType PaymentType => PaymentType.WorldlineOnlineEftpos;
        public PaymentProviderType PaymentProviderType => PaymentProviderType.NonCreditCard;
        public string Description => _centralizedSettings.WorldlineOnlineEftposDisplayDescription;
        public string ShortDescription => _centralizedSettings.WorldlineOnlineEftposDisplayDescription;
        public string AssistText => _centralizedSettings.WorldlineOnlineEftposAssistText;
        public bool IsEnabled => _centralizedSettings.WorldlineOnlineEftposSettings.Enabled;
        public bool AllowStoredValueTopUp => _centralizedSettings.WorldlineOnlineEftposSettings.AllowStoredValueTopUp;
        /// <summary>
        /// Fixed false, so the factory's payment-plan card filter always excludes this provider.
        /// </summary>
        public bool AllowPaymentPlanCardCapture => false;
        public bool BillingAddressRequired => false;
        /// <summary>
        /// Null here, unlike the empty settings object Afterpay returns, so code reading it has to
        /// allow for null.
        /// </summary>
        public BillingAddressSettings BillingAddressSettings => null;
        public decimal Surcharge => decimal.Zero;

        public async Task<PaymentResponse> CapturePayment(decimal _ = 0)
        {
            try
            {
                // The amount is discarded and the request is built with defaults, so the checkout
                // API receives no amount from this client.
                var paymentResponse = await _worldlineOnlineEftposApi.CreateCheckout(new PaymentRequest());
                return PaymentResponse.FromResult(paymentResponse.RedirectUrl);
            }
            catch (System.Exception exception)
            {
                return PaymentResponse.FromError(exception.Message);
            }
        }

        public async Task<PaymentResponse> CaptureAnonymousPayment(PayAnonymouslyRequest anonymousGuestOrderDetails, decimal _ = 0)
        {
            try
            {
                // The anonymous guest's order details are wrapped in an AnonymousPaymentRequest
                // for the anonymous checkout call.
                var paymentResponse = await _worldlineOnlineEftposApi.CreateCheckoutAnonymously(new AnonymousPaymentRequest(anonymousGuestOrderDetails));
                return PaymentResponse.FromResult(paymentResponse.RedirectUrl);
            }
            catch (System.Exception exception)
            {
                return PaymentResponse.FromError(exception.Message);
            }
        }

        public async Task<PaymentResponse> TopUpStoredValue(StoredValueTopUpRequest storedValueTopUpRequest, decimal _ = 0)
        {
            try
            {
                // Only the OrderId of the top-up request is passed on.
                var paymentResponse = await _worldlineOnlineEftposApi.CreateCheckoutForStoredValue(new StoredValueTopupPaymentRequest(storedValueTopUpRequest.OrderId));
                return PaymentResponse.FromResult(paymentResponse.RedirectUrl);
            }
            catch (System.Exception exception)
            {
                return PaymentResponse.FromError(exception.Message);
            }
        }
    }
}
