/*
 * Reaches the guest payment-plan endpoints under /api/ViewModel/GuestPaymentPlan. One GET lists
 * all of the guest's plans. Two POSTs act on installments: one pays them and one changes the card
 * used for the chosen ones. Each method makes one awaited call on the injected IHttpClientCaller
 * and sends the request object or id list as the body.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients
{
	public class AccountPaymentPlanClient : IAccountPaymentPlanApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public AccountPaymentPlanClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        /// <summary>
        /// Encodes a value for a URL by calling ToString and then UrlEncode. A null argument throws
        /// before any encoding.
        /// </summary>
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<List<GuestPaymentPlanInfo>> GetAllGuestPaymentPlans()
		{
			return await _httpClientCaller.SendAsync<List<GuestPaymentPlanInfo>>(HttpMethod.Get, "/api/ViewModel/GuestPaymentPlan/GetAllGuestPaymentPlans");
		}
		public async Task<List<PayInstallmentsResponse>> PayInstallments(List<int> installmentIds)
		{
			// The installment ids travel as the request body, not in the URL, so a list such as
			// [3, 7] is sent whole in one POST.
			return await _httpClientCaller.SendAsync<List<int>, List<PayInstallmentsResponse>>(HttpMethod.Post, "/api/ViewModel/GuestPaymentPlan/PayInstallments", installmentIds);
		}
		public async Task<InitializePaymentServiceResponse> ChangeCardForSelectedInstallments(ChangeCardForSelectedInstalmentsRequest request)
		{
			return await _httpClientCaller.SendAsync<ChangeCardForSelectedInstalmentsRequest, InitializePaymentServiceResponse>(HttpMethod.Post, "/api/ViewModel/GuestPaymentPlan/ChangeCardForSelectedInstallments", request);
		}
	}
}
