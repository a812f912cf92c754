/*
 * Has the same members and values as OrderStatus: Placed is 0 and Confirmed is 1.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order
{
    public enum Status
    {
        Placed,
        Confirmed
    }
}
