/*
 * Offers Afterpay as a non-card payment option whose enabled flag comes from the Afterpay
 * configuration, read once from bootstrap state at construction. A capture can only reach the API
 * after LoadAdditionalData has stored an Afterpay guest profile. That profile is then sent with
 * the payment type to the checkout payment API, which performs the capture. Anonymous and
 * signed-in captures take this same path.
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
    public class AfterpayPaymentProviderClient : IPaymentProviderClient
    {
        private readonly ICheckoutPaymentApi _checkoutPaymentApi;
        private AfterpayGuestProfile _afterpayGuestProfile;
        private Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay.AfterpayConfiguration _afterpayConfiguration;

        public AfterpayPaymentProviderClient(
            ICheckoutPaymentApi checkoutPaymentApi,
            IBootstrapState bootstrapState)
        {
            _afterpayConfiguration = bootstrapState.Bootstrap.GetItem().AfterpayConfiguration;
            _checkoutPaymentApi = checkoutPaymentApi;
        }

        public int DisplayOrder => 3;
        public PaymentType PaymentType => PaymentType.Afterpay;
        public PaymentProviderType PaymentProviderType => PaymentProviderType.NonCreditCard;
        public string Description => "Afterpay";
        public string ShortDescription => "Afterpay";
        public bool IsEnabled => _afterpayConfiguration.UseAfterpay;
        public bool BillingAddressRequired => false;
        public bool AllowStoredValueTopUp => false;
        public bool AllowPaymentPlanCardCapture => false;
        public string AssistText { get; }
        public decimal Surcharge => decimal.Zero;
        public BillingAddressSettings BillingAddressSettings => new BillingAddressSettings();

        /// <summary>
        /// Ignores the anonymous guest details and the amount, so the anonymous capture is the same
        /// request as a normal capture, built only from the stored profile.
        /// </summary>
        public async Task<PaymentResponse> CaptureAnonymousPayment(PayAnonymouslyRequest _anonymousGuestOrderDetails, decimal amountToPay = 0)
        {
            return await CapturePayment(0);
        }

        public async Task<PaymentResponse> CapturePayment(decimal amountToPay = 0)
        {
            // Without a profile the API is not called at all, so LoadAdditionalData has to run
            // before any capture in the checkout flow.
            if (_afterpayGuestProfile != null)
            {
                return await _checkoutPaymentApi.CapturePayment(new CapturePaymentRequest
                {
                    PaymentType = PaymentType,
                    AfterpayGuestProfile = _afterpayGuestProfile
                });
            }

            return new PaymentResponse()
            {
                Result = null,
                Errors = {
                    "Afterpay error - no profile"
                }
            };
        }

        public void LoadAdditionalData(object data)
        {
            // Data of any other type, including null, is ignored and leaves any earlier profile in
            // place; a later profile replaces the earlier one.
            if (data is AfterpayGuestProfile afterpayGuestProfile)
            {
                _afterpayGuestProfile = afterpayGuestProfile;
            }
        }
    }
}
