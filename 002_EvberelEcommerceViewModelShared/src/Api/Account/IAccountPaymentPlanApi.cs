/*
 * Account payment plan contract. Listing guest plans takes no argument, PayInstallments takes
 * installment ids and returns a list, and changing the card returns an
 * InitializePaymentServiceResponse.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account;

public interface IAccountPaymentPlanApi
{
    Task<List<GuestPaymentPlanInfo>> GetAllGuestPaymentPlans();
    Task<List<PayInstallmentsResponse>> PayInstallments(List<int> installmentIds);
    Task<InitializePaymentServiceResponse> ChangeCardForSelectedInstallments(ChangeCardForSelectedInstalmentsRequest request);
}
