/*
 * Fetches the guest's vouchers with one GET to /api/ViewModel/AccountVoucher/Vouchers through the
 * injected IHttpClientCaller. The VouchersResponse is returned as received.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients
{
	public class AccountVoucherApiClient : IAccountVoucherApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public AccountVoucherApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<VouchersResponse> GetVouchers()
		{
			return await _httpClientCaller.SendAsync<VouchersResponse>(HttpMethod.Get, "/api/ViewModel/AccountVoucher/Vouchers");
		}
	}
}
