/*
 * Reads and updates the billing address. The update takes and returns a GuestBillingAddressInfo.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IBillingAddressApi
{
    Task<GuestBillingAddressInfo> GetBillingAddressInfo();
    Task<GuestBillingAddressInfo> UpdateBillingAddressInfo(GuestBillingAddressInfo request);
}
