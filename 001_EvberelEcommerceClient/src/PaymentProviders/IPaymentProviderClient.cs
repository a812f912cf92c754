using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.PaymentProviders
{
    /// <summary>
    /// One way to pay that the shop offers. A successful PaymentResponse carries in Result the
    /// address to go to next; Result "Cancel" means the shopper backed out.
    /// </summary>
    public interface IPaymentProviderClient
    {
        int DisplayOrder { get; }
        PaymentType PaymentType { get; }
        PaymentProviderType PaymentProviderType { get; }
        string Description { get; }
        string AssistText { get; }
        bool IsEnabled { get; }
        bool BillingAddressRequired { get; }
        BillingAddressSettings BillingAddressSettings { get; }
        bool AllowStoredValueTopUp { get; }
        bool AllowPaymentPlanCardCapture { get; }
        decimal Surcharge { get; }

        Task<PaymentResponse> CapturePayment(decimal amountToPay);

        Task<PaymentResponse> CaptureAnonymousPayment(PayAnonymouslyRequest anonymousGuestOrderDetails, decimal amountToPay);

        /// <summary>
        /// Only providers with AllowStoredValueTopUp take top-ups; the others answer with an error.
        /// </summary>
        Task<PaymentResponse> TopUpStoredValue(StoredValueTopUpRequest storedValueTopUpRequest, decimal amountToPay)
            => Task.FromResult(PaymentResponse.FromError($"{Description} cannot be used to top up."));

        /// <summary>
        /// Takes a new card for the selected instalments. Only providers with
        /// AllowPaymentPlanCardCapture take one; the others answer with an error.
        /// </summary>
        Task<InitializePaymentServiceResponse> Authorize(List<int> selectedInstallmentIds, GuestBillingAddressRequest billingAddressRequest = null)
            => Task.FromResult(new InitializePaymentServiceResponse { Errors = { $"{Description} cannot take a card for instalments." } });

        /// <summary>
        /// Hands the provider data it needs before capturing (Afterpay: the buyer's profile);
        /// providers that need none ignore it.
        /// </summary>
        void LoadAdditionalData(object data)
        {
        }
    }
}
