/*
 * Keeps the page number and the filter chosen for a guest product listing.
 */
using Evberel.Ecommerce.ViewModel.Shared.Enums;

namespace Evberel.Ecommerce.ViewModel.Shared.State.Models
{
    public class GuestProductsState
    {
        public int CurrentPage { get; set; }
        public GuestProductFilter CurrentFilter { get; set; }
    }
}
