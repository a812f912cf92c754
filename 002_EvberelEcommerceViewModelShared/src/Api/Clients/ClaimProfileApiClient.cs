/*
 * Calls the profile-claim endpoints through the injected IHttpClientCaller, one awaited request
 * per method. Web codes, guest ids and verification codes all go into query strings through enc.
 * GetTokenHint is the one method here that sends a request body.
 */
using TraderX.Core.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System.Net.Http;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients {
    public class ClaimProfileApiClient : IClaimProfileApi {
        private readonly IHttpClientCaller _httpClientCaller;
        public ClaimProfileApiClient(IHttpClientCaller httpClientCaller) {
            _httpClientCaller = httpClientCaller;
        }
        
        private string enc(object value) => System.Web.HttpUtility.UrlEncode(value.ToString());
        
        public async Task<FindGuestByWebCodeResponse> FindGuestByValidatedWebCode(string webCode) {
            // A null webCode throws inside enc before anything is sent.
            var p = await _httpClientCaller.SendAsync<FindGuestByWebCodeResponse>(HttpMethod.Post, "/api/ViewModel/ClaimProfile/FindGuestByValidatedWebCode?webCode="+enc(webCode));
            return p;
        }

        public async Task SendVerificationCode(int guestId) {
            // Uses SendWithoutResponseAsync, so the returned task completes with no value, and a
            // failure can surface as an exception from the caller.
            await _httpClientCaller.SendWithoutResponseAsync(HttpMethod.Post, "/api/ViewModel/ClaimProfile/SendVerificationCode?guestId="+enc(guestId));            
        }
        
        public async Task<bool> UserAlreadyExist(int guestId) {
            var p = await _httpClientCaller.SendAsync<bool>(HttpMethod.Post, "/api/ViewModel/ClaimProfile/UserAlreadyExist?guestId="+enc(guestId));
            return p;
        }

        public async Task<bool> VerifyCode(int guestId, string code) {
            // Both values are encoded and then joined with "&": guest 42 and code "12 34" give
            // "?guestId=42&code=12+34".
            var p = await _httpClientCaller.SendAsync<bool>(HttpMethod.Post, "/api/ViewModel/ClaimProfile/VerifyCode?guestId="+enc(guestId)+"&code="+enc(code));
            return p;
        }
        
        public async Task<TokenHintResponse> GetTokenHint(TokenHintRequest request) {
            var p = await _httpClientCaller.SendAsync<TokenHintRequest,TokenHintResponse>(HttpMethod.Post, "/api/ViewModel/ClaimProfile/GetTokenHint",request);
            return p;
        }

    }
}
