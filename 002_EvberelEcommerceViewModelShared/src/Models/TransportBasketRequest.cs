/*
 * Adds an event id to the shared guest basket fields; because it is a plain int, it defaults to 0
 * when unset.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class TransportBasketRequest : BaseGuestProductBasketRequest
    {
        public int EventId { get; set;}
    }
}
