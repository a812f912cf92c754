/*
 * Looks up the payment plans offered for products under /api/ViewModel/PaymentPlan. Each method
 * posts a request object and returns the result wrapped in Response. GetProductPaymentPlans
 * returns a list and GetProductPaymentPlan returns one plan. Both use POST, so the request object
 * travels as the body rather than in the URL.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients
{
	public class ProductPaymentPlanApiClient : IProductPaymentPlanApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public ProductPaymentPlanApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<Response<List<PaymentPlanResponse>>> GetProductPaymentPlans(ProductPaymentPlansRequest request)
		{
			// The plural call returns Response<List<PaymentPlanResponse>>, so callers unwrap the
			// Response before they read the list.
			return await _httpClientCaller.SendAsync<ProductPaymentPlansRequest, Response<List<PaymentPlanResponse>>>(HttpMethod.Post, "/api/ViewModel/PaymentPlan/GetProductPaymentPlans", request);
		}
		public async Task<Response<PaymentPlanResponse>> GetProductPaymentPlan(ProductPaymentPlanRequest request)
		{
			return await _httpClientCaller.SendAsync<ProductPaymentPlanRequest, Response<PaymentPlanResponse>>(HttpMethod.Post, "/api/ViewModel/PaymentPlan/GetProductPaymentPlan", request);
		}
	}
}
