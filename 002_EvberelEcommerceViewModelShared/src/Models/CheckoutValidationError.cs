/*
 * One checkout validation message, optionally tied to a guest reference and a basket line.
 */
using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
	public class CheckoutValidationError
	{
		public Guid? GuestReference { get; set; }
		public string BasketLineId { get; set; }
		public string Error { get; set; }
	}
}
