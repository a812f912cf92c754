/*
 * Requests changing the quantity or amount of an extra, or the quantity of passes, on an existing
 * basket line.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.EExtra;

public class UpdateExtrasRequest
{
	public string LineId { get; set; }
	public int EExtraId { get; set; }
	public int Quantity { get; set; }
	public decimal? Amount { get; set; }
	/// <summary>
	/// Unlike AddExtrasRequest, this is decided by whether Amount is set, so an Amount of 0 still
	/// counts as free-form.
	/// </summary>
	public bool IsFreeFormRequest => Amount.HasValue;
}

public class UpdatePassesRequest
{
	public string LineId { get; set; }
	public int Quantity { get; set; }
}
