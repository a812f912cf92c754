/*
 * Adds an event series id to the shared guest basket request fields.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket
{
    public class EventSeriesBasketRequest : BaseGuestProductBasketRequest
    {
        public int EventSeriesId { get; set; }
    }
}
