/*
 * Pairs a guest id, which is required here, with an order line's core info.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;

public class GuestOrderLineInfoRequest
{
    public int GuestId { get; set; }
	public CoreOrderLineInfo OrderLineInfo { get; set; }
}
