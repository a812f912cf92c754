/*
 * Wraps the checkout payment endpoints of the view-model API behind ICheckoutPaymentApi. Each
 * method makes exactly one awaited call through the injected IHttpClientCaller and returns its
 * result unchanged. Calls that take a request model use the two-type SendAsync overload, which is
 * handed that model along with the method and path. The other calls carry at most a query value.
 * The caller reference is the only state, so this class imposes no call order, and any exception
 * from the caller reaches the awaiting code as it is.
 */
using TraderX.Core.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;
using System.Net.Http;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients {
    public class CheckoutPaymentApiClient : ICheckoutPaymentApi {
        private readonly IHttpClientCaller _httpClientCaller;
        public CheckoutPaymentApiClient(IHttpClientCaller httpClientCaller) {
            _httpClientCaller = httpClientCaller;
        }
        
        /// <summary>
        /// Converts the value with ToString and URL-encodes it so it can sit in a query string. For
        /// example, "SAVE 10&amp;X" becomes "SAVE+10%26X", which keeps the ampersand from starting
        /// a new parameter. A null value throws NullReferenceException here, before any request is
        /// sent.
        /// </summary>
        private string enc(object value) => System.Web.HttpUtility.UrlEncode(value.ToString());
        
        
        /// <summary>
        /// Posts with neither a body nor query arguments and returns the caller's typed result
        /// directly.
        /// </summary>
        public async Task<OrderConfirmationResponse> TryPlaceOrder() {
            var p = await _httpClientCaller.SendAsync<OrderConfirmationResponse>(HttpMethod.Post, "/api/ViewModel/CheckoutPayment/TryPlaceOrder");
            return p;
        }

        public async Task<CheckoutResponse> ApplyPromoCode(string promoCode) {
            // The promo code travels in the query string rather than in a body, so it must pass
            // through enc; a null code fails before the request.
            var p = await _httpClientCaller.SendAsync<CheckoutResponse>(HttpMethod.Post, "/api/ViewModel/CheckoutPayment/ApplyPromoCode?promoCode="+enc(promoCode));
            return p;
        }

        public async Task<PaymentResponse> CapturePayment(CapturePaymentRequest request) {
            var p = await _httpClientCaller.SendAsync<CapturePaymentRequest,PaymentResponse>(HttpMethod.Post, "/api/ViewModel/CheckoutPayment/CapturePayment",request);
            return p;
        }

        public async Task<CheckoutResponse> PayUsingStoredValue(PayUsingStoredValueRequest request) {
            var p = await _httpClientCaller.SendAsync<PayUsingStoredValueRequest,CheckoutResponse>(HttpMethod.Post, "/api/ViewModel/CheckoutPayment/PayUsingStoredValue",request);
            return p;
        }

        public async Task<CheckoutResponse> ReverseStoredValuePayment(ReversePaymentRequest request) {
            var p = await _httpClientCaller.SendAsync<ReversePaymentRequest,CheckoutResponse>(HttpMethod.Post, "/api/ViewModel/CheckoutPayment/ReverseStoredValuePayment",request);
            return p;
        }

        public async Task<CheckoutResponse> ChangePaymentType(ChangePaymentTypeRequest request) {
            var p = await _httpClientCaller.SendAsync<ChangePaymentTypeRequest,CheckoutResponse>(HttpMethod.Post, "/api/ViewModel/CheckoutPayment/ChangePaymentType",request);
            return p;
        }
        
        /// <summary>
        /// Uses GET, unlike the payment-changing calls above, which all use POST.
        /// </summary>
        public async Task<TriCardDogEncryptionDetailsResponse> GetTriCardDogEncryptionDetails() {
            var p = await _httpClientCaller.SendAsync<TriCardDogEncryptionDetailsResponse>(HttpMethod.Get, "/api/ViewModel/CheckoutPayment/GetTriCardDogEncryptionDetails");
            return p;
        }

        public async Task<CheckoutValidationResponse> ValidateCheckout() {
            var p = await _httpClientCaller.SendAsync<CheckoutValidationResponse>(HttpMethod.Get, "/api/ViewModel/CheckoutPayment/ValidateCheckout");
            return p;
        }

    }
}
