/*
 * Reads and updates guest profile data through the view-model profile endpoints. The reads use GET
 * and take no arguments, except GetFriendsAndFamilyById, whose guest id goes into the query. The
 * updates use PUT, send a body and get a SimpleGuestProfile back. Each method awaits one call on
 * the injected IHttpClientCaller, which is the class's only state.
 */
using TraderX.Core.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System.Net.Http;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients {
    public class GuestProfileApiClient : IGuestProfileApi {
        private readonly IHttpClientCaller _httpClientCaller;
        public GuestProfileApiClient(IHttpClientCaller httpClientCaller) {
            _httpClientCaller = httpClientCaller;
        }        
        
        private string enc(object value) => System.Web.HttpUtility.UrlEncode(value.ToString());
        
        public async Task<SimpleGuestProfile> GetAuthenticatedUserProfile() {
            var p = await _httpClientCaller.SendAsync<SimpleGuestProfile>(HttpMethod.Get, "/api/ViewModel/Profile/AuthenticatedUserProfile");
            return p;
        }
        
        public async Task<List<SimpleGuestProfile>> GetFriendsAndFamily() {
            var p = await _httpClientCaller.SendAsync<List<SimpleGuestProfile>>(HttpMethod.Get, "/api/ViewModel/Profile/FriendsAndFamily");
            return p;
        }
        
        public async Task<List<SimpleGuestProfile>> GetAllProfiles() {
            var p = await _httpClientCaller.SendAsync<List<SimpleGuestProfile>>(HttpMethod.Get, "/api/ViewModel/Profile/AllProfiles");
            return p;
        }
        
        public async Task<List<SimpleGuestProfile>> GetAssociatesForLeadGuest() {
            var p = await _httpClientCaller.SendAsync<List<SimpleGuestProfile>>(HttpMethod.Get, "/api/ViewModel/Profile/AssociatesForLeadGuest");
            return p;
        }
        
        public async Task<SimpleGuestProfile> GetFriendsAndFamilyById(int guestId) {
            // The int id is encoded into the query, so 42 gives "?guestId=42".
            var p = await _httpClientCaller.SendAsync<SimpleGuestProfile>(HttpMethod.Get, "/api/ViewModel/Profile/FriendsAndFamilyById?guestId="+ enc(guestId));
            return p;
        }

        public async Task<SimpleGuestProfile> UpdateProfile(SimpleGuestProfile request) {
            // UpdateProfile and UpdatePaymentOwnerDetail both send a whole SimpleGuestProfile as
            // the body, but to different routes: Profile and PaymentOwnerDetail.
            var p = await _httpClientCaller.SendAsync<SimpleGuestProfile,SimpleGuestProfile>(HttpMethod.Put, "/api/ViewModel/Profile/Profile",request);
            return p;
        }

        public async Task<GuestProfileOptionsInfo> GetProfileOptions() {
            var p = await _httpClientCaller.SendAsync<GuestProfileOptionsInfo>(HttpMethod.Get, "/api/ViewModel/Profile/ProfileOptions");
            return p;
        }

        public async Task<SimpleGuestProfile> UpdateContactPreferences(bool allowMarketing) {
            // A bare bool is the whole body here, sent through the same two-type SendAsync
            // overload as the model updates.
            var p = await _httpClientCaller.SendAsync<bool,SimpleGuestProfile>(HttpMethod.Put, "/api/ViewModel/Profile/ContactPreferences",allowMarketing);
            return p;
        }

        public async Task<SimpleGuestProfile> UpdatePaymentOwnerDetail(SimpleGuestProfile request) {
            var p = await _httpClientCaller.SendAsync<SimpleGuestProfile,SimpleGuestProfile>(HttpMethod.Put, "/api/ViewModel/Profile/PaymentOwnerDetail",request);
            return p;
        }

    }
}
