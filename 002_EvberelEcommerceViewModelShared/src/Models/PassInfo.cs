/*
 * A guest pass's active state and its web code.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
	public class PassInfo
	{
		public bool Active { get; set; }
		public string WebCode { get; set; }
	}
}
