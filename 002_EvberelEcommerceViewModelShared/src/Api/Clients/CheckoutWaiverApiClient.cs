/*
 * Wraps the checkout waiver endpoints behind ICheckoutWaiverApi, and each method awaits one call
 * on the injected IHttpClientCaller and returns what it yields. Guest waiver ids are placed
 * directly into the route path as integers. Lists of guest email requests and signed waiver
 * details travel as request bodies. The caller reference is the only state.
 */
using TraderX.Core.Shared;
using System.Net.Http;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients {
    public class CheckoutWaiverApiClient : ICheckoutWaiverApi {
        private readonly IHttpClientCaller _httpClientCaller;
        public CheckoutWaiverApiClient(IHttpClientCaller httpClientCaller) {
            _httpClientCaller = httpClientCaller;
        }
        
        private string enc(object value) => System.Web.HttpUtility.UrlEncode(value.ToString());                
        
        public async Task<CheckoutWaiverResponse> GetCheckoutWaivers() {
            var p = await _httpClientCaller.SendAsync<CheckoutWaiverResponse>(HttpMethod.Get, "/api/ViewModel/CheckoutWaiver/CheckoutWaivers");
            return p;
        }

        public async Task<Response<bool>> RecordGuestWaiverEmails(IList<SendGuestWaiverEmailRequest> requests) {
            // Sends the same body type as ValidateGuestWaivers below, but with PUT to a separate
            // route, and the reply is only a Response<bool> rather than a CheckoutWaiverResponse.
            var p = await _httpClientCaller.SendAsync<IList<SendGuestWaiverEmailRequest>,Response<bool>>(HttpMethod.Put, $"/api/ViewModel/CheckoutWaiver/RecordGuestWaiverEmails",requests);
            return p;
        }

        public async Task<CheckoutWaiverResponse> ValidateGuestWaivers(IList<SendGuestWaiverEmailRequest> requests) {
            var p = await _httpClientCaller.SendAsync<IList<SendGuestWaiverEmailRequest>,CheckoutWaiverResponse>(HttpMethod.Post, $"/api/ViewModel/CheckoutWaiver/ValidateGuestWaivers",requests);
            return p;
        }

        public async Task<WaiverSignDetails> GetCheckoutWaiver(int guestWaiverId) {
            // The id is interpolated into the path, so 17 gives
            // "/api/ViewModel/CheckoutWaiver/17". SignOffWaiver appends "/Sign" to the same path
            // for the POST that submits the signed details.
            var p = await _httpClientCaller.SendAsync<WaiverSignDetails>(HttpMethod.Get, $"/api/ViewModel/CheckoutWaiver/{guestWaiverId}");
            return p;
        }

        public async Task<Response<bool>> SignOffWaiver(int guestWaiverId, WaiverSignDetails waiver) {
            var p = await _httpClientCaller.SendAsync<WaiverSignDetails,Response<bool>>(HttpMethod.Post, $"/api/ViewModel/CheckoutWaiver/{guestWaiverId}/Sign", waiver);
            return p;
        }

        public async Task<Response<bool>> SkipWaivers() {
            // A POST with neither body nor query; the reply is a Response<bool>.
            var p = await _httpClientCaller.SendAsync<Response<bool>>(HttpMethod.Post, $"/api/ViewModel/CheckoutWaiver/SkipWaivers");
            return p;
        }
    }
}
