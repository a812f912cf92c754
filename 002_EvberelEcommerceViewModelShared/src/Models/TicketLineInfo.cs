/*
 * A basket line with its e-product id and its add-on lines; the add-on list starts empty.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class TicketLineInfo : BasketLineInfo
{
    public int EProductId { get; set; }
    public List<AddOnLineInfo> AddOns { get; set; } = new();
}
