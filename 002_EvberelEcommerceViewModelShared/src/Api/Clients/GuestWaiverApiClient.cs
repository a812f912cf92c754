/*
 * Loads and signs a guest waiver that a token identifies, under /api/ViewModel/GuestWaiver, both
 * through the injected IHttpClientCaller.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients
{
	public class GuestWaiverApiClient : IGuestWaiverApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public GuestWaiverApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<Response<WaiverSignDetails>> GetGuestWaiver(string guestWaiverToken)
		{
			// The token goes into the path as given, as its last segment.
			return await _httpClientCaller.SendAsync<Response<WaiverSignDetails>>(HttpMethod.Get, "/api/ViewModel/GuestWaiver/" + $"{guestWaiverToken}");
		}
		public async Task<Response<bool>> SignOffWaiver(string guestWaiverToken,WaiverSignDetails waiver)
		{
			// The token sits between the base path and /Sign, so token "t1" posts the waiver
			// details to /api/ViewModel/GuestWaiver/t1/Sign.
			return await _httpClientCaller.SendAsync<WaiverSignDetails, Response<bool>>(HttpMethod.Post, "/api/ViewModel/GuestWaiver/" + $"{guestWaiverToken}" + "/Sign", waiver);
		}
	}
}
