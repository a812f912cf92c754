/*
 * Adds an event series for a guest, extending the guest product request with only the series id.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class AddEventSeriesRequest : BaseAddProductToGuestRequest
{ 
	public int EventSeriesId { get; set; }
}
