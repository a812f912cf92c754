/*
 * Creates a hosted payment checkout in three variants, for a normal payment, an anonymous payment
 * and a stored value top-up. Each variant returns a HostedPaymentResponse.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IWorldlineOnlineEftposApi
{
    Task<HostedPaymentResponse> CreateCheckout(PaymentRequest request);
    Task<HostedPaymentResponse> CreateCheckoutAnonymously(AnonymousPaymentRequest request);
    Task<HostedPaymentResponse> CreateCheckoutForStoredValue(StoredValueTopupPaymentRequest request);
}
