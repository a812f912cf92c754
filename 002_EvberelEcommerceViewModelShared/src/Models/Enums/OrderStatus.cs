/*
 * Two order states: Placed is 0 and Confirmed is 1, by declaration order.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Enums;

public enum OrderStatus
{
    Placed,
    Confirmed
}
