/*
 * Handles the guest sign-up step. A POST with no body validates the current guest for
 * registration. A PUT updates contact information and returns a SimpleGuestProfile. Both go
 * through the injected IHttpClientCaller.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients
{
	public class SignUpSignInApiClient : ISignUpSignInApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public SignUpSignInApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<ValidatedGuest> ValidateGuest()
		{
			// The method name and the route differ: ValidateGuest calls
			// ValidateGuestForRegistration. No guest data is sent in the body or the URL.
			return await _httpClientCaller.SendAsync<ValidatedGuest>(HttpMethod.Post, "/api/ViewModel/SignUpSignIn/ValidateGuestForRegistration");
		}
		public async Task<SimpleGuestProfile> UpdateContactInformation(UpdateContactInformationRequest request)
		{
			return await _httpClientCaller.SendAsync<UpdateContactInformationRequest, SimpleGuestProfile>(HttpMethod.Put, "/api/ViewModel/SignUpSignIn/ContactInformation", request);
		}
	}
}
