/*
 * Declares one parameterless call that returns a VouchersResponse.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account;

public interface IAccountVoucherApi
{
    Task<VouchersResponse> GetVouchers();
}
