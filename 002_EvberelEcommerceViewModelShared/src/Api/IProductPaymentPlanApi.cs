/*
 * Product payment plan contract. The plural request returns a list of plans and the singular
 * request returns one, both wrapped in Response.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IProductPaymentPlanApi
{
    Task<Response<List<PaymentPlanResponse>>> GetProductPaymentPlans(ProductPaymentPlansRequest request);
    Task<Response<PaymentPlanResponse>> GetProductPaymentPlan(ProductPaymentPlanRequest request);
}
