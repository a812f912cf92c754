/*
 * Checkout payment contract. Placing the order yields an OrderConfirmationResponse, capturing a
 * card yields a PaymentResponse, and validation yields a CheckoutValidationResponse. Promo codes,
 * stored value payments and reversals, and payment type changes all return the updated
 * CheckoutResponse.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface ICheckoutPaymentApi
{
    Task<OrderConfirmationResponse> TryPlaceOrder();
    Task<CheckoutResponse> ApplyPromoCode(string promoCode);
    Task<PaymentResponse> CapturePayment(CapturePaymentRequest request);
    Task<CheckoutResponse> PayUsingStoredValue(PayUsingStoredValueRequest request);
    Task<CheckoutResponse> ReverseStoredValuePayment(ReversePaymentRequest request);
    Task<CheckoutResponse> ChangePaymentType(ChangePaymentTypeRequest request);
    Task<TriCardDogEncryptionDetailsResponse> GetTriCardDogEncryptionDetails();
    Task<CheckoutValidationResponse> ValidateCheckout();
}
