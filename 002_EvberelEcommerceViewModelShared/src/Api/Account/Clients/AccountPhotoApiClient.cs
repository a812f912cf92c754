/*
 * Uploads a guest photo by posting the GuestPhotoUploadInfo to /api/ViewModel/GuestPhoto/Upload
 * through the injected IHttpClientCaller. It returns the endpoint's Response<bool> unchanged.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients
{
	public class AccountPhotoApiClient : IAccountPhotoApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public AccountPhotoApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<Response<bool>> Upload(GuestPhotoUploadInfo guestPhoto)
		{
			return await _httpClientCaller.SendAsync<GuestPhotoUploadInfo, Response<bool>>(HttpMethod.Post, "/api/ViewModel/GuestPhoto/Upload", guestPhoto);
		}
	}
}
