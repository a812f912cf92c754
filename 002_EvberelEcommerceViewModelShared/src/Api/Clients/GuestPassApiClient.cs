/*
 * Covers two pass-related calls: attaching a pass to a guest by posting a GuestPassRequest, and
 * finding a guest by a web code sent URL-encoded in the query. Each call awaits one
 * IHttpClientCaller request and returns its result as is.
 */
using TraderX.Core.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using System.Net.Http;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients {
    public class GuestPassApiClient : IGuestPassApi {
        private readonly IHttpClientCaller _httpClientCaller;
        public GuestPassApiClient(IHttpClientCaller httpClientCaller) {
            _httpClientCaller = httpClientCaller;
        }        
        
        private string enc(object value) => System.Web.HttpUtility.UrlEncode(value.ToString());
        
        public async Task<GuestPassResponse> AddPassToGuest(GuestPassRequest request) {
            var p = await _httpClientCaller.SendAsync<GuestPassRequest,GuestPassResponse>(HttpMethod.Post, "/api/ViewModel/Pass/AddPassToGuest",request);
            return p;
        }

        public async Task<FindGuestByWebCodeResponse> FindGuestByWebCode(string webCode) {
            // A null webCode throws inside enc before any request is made.
            var p = await _httpClientCaller.SendAsync<FindGuestByWebCodeResponse>(HttpMethod.Post, "/api/ViewModel/Pass/FindGuestByWebCode?webCode="+enc(webCode));
            return p;
        }

    }
}
