/*
 * Implements IAccountWaiverApi as a thin HTTP client. Every public method makes one call to the
 * injected IHttpClientCaller with a fixed route under /api/ViewModel/AccountWaiver and returns
 * that call's typed result. The two unsigned-waiver reads use GET with no body, while the search
 * and both email methods POST their request object as the body. The class holds no state besides
 * the caller.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using System.Web;
using TraderX.Core.SearchReaderPattern;
using TraderX.Core.Shared;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients
{
    public class AccountWaiverApiClient : IAccountWaiverApi
    {
        /// <summary>
        /// Set once in the constructor and used by all five public methods.
        /// </summary>
        private readonly IHttpClientCaller _httpClientCaller;

        public AccountWaiverApiClient(IHttpClientCaller httpClientCaller)
        {
            _httpClientCaller = httpClientCaller;
        }

        private string enc(object value) => HttpUtility.UrlEncode(value.ToString());

        public async Task<bool> GuestHasUnsignedWaivers() 
        { 
            return await _httpClientCaller.SendAsync<bool>(HttpMethod.Get, "/api/ViewModel/AccountWaiver/GuestHasUnsignedWaivers"); 
        }

        public async Task<List<WaiverListInfo>> GetUnsignedWaivers()
        {
            return await _httpClientCaller.SendAsync<List<WaiverListInfo>>(HttpMethod.Get, $"/api/ViewModel/AccountWaiver/UnsignedWaivers");
        }

        public async Task<SearchResult<WaiverListInfo>> SearchSignedWaivers(SearchReaderRequest request)
        {
            // The generic arguments are the request type, then the response type. The
            // SearchReaderRequest is sent as the POST body and the result comes back wrapped in
            // SearchResult<WaiverListInfo>.
            return await _httpClientCaller.SendAsync<SearchReaderRequest,SearchResult<WaiverListInfo>>(HttpMethod.Post, $"/api/ViewModel/AccountWaiver/SearchSignedWaivers", request);
        }

        public async Task<Response<bool>> SendWaiverSigningRequestEmail(SendGuestWaiverEmailRequest request)
        {
            // Takes the same request type as SendWaiverCopyEmail and only the route differs, so
            // the caller picks the kind of email by method, not by request content.
            return await _httpClientCaller.SendAsync<SendGuestWaiverEmailRequest, Response<bool>>(HttpMethod.Post, $"/api/ViewModel/AccountWaiver/SendWaiverSigningRequest", request);
        }


        public async Task<Response<bool>> SendWaiverCopyEmail(SendGuestWaiverEmailRequest request)
        {
            return await _httpClientCaller.SendAsync<SendGuestWaiverEmailRequest, Response<bool>>(HttpMethod.Post, $"/api/ViewModel/AccountWaiver/SendWaiverCopy", request);
        }
    }
}
