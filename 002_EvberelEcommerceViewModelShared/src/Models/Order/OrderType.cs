/*
 * Order kinds, valued Normal 0, StoredValueTopUp 1 and ReservationReschedule 2.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order
{
    public enum OrderType
    {
        Normal,
        StoredValueTopUp,
        ReservationReschedule
    }
}
