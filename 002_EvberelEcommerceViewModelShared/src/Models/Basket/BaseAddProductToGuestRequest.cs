/*
 * Extends the basket product request with a client-generated guest Guid and a list of age group
 * ids.
 */
using Evberel.CoreBusinessModule.Services.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class BaseAddProductToGuestRequest : BaseAddProductRequest
{
	public Guid GuestReference { get; set; } // Guid should be generated on client UI
	/// <summary>
	/// Redeclares CoreGuestId, hiding the base property, so a value set through a
	/// BaseAddProductRequest reference is stored separately. ProductComponents below does the same.
	/// </summary>
	public int? CoreGuestId { get; set; }
	public List<int> AgeGroupIds { get; set; }
	public List<GenericProductComponentRequest> ProductComponents { get; set; }
}
