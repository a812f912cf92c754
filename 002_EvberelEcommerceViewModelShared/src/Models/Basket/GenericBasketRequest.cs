/*
 * Pairs an optional tiered-price search with a list of line requests, which the constructor starts
 * empty so callers can add lines directly.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public record GenericBasketRequest
{
    public TieredPriceRequest? TieredPriceSearchRequest { get; set; }

    public List<GenericRequest> GenericRequests { get; set; }

    public GenericBasketRequest()
    {
        GenericRequests = new List<GenericRequest>();
    }
}
