/*
 * Holds the original order locator for a reservation update confirmation.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class OrderConfirmationReservationUpdateInfo
    {
        public string OriginalOrderLocator { get; set; }
    }
}
