/*
 * Adds a ticket using only the base product request fields, declaring none of its own.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class AddTicketRequest : BaseAddProductRequest
{
}
