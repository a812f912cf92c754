/*
 * Declares one call that returns a placed order's OrderConfirmationInfo by string id.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IOrderApi
{
    Task<OrderConfirmationInfo> GetPlacedOrder(string id);
}
