/*
 * Requests adding an extra, with a quantity that defaults to 1 and an optional decimal amount.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.EExtra;

public class AddExtrasRequest
{
	public int EExtraId { get; set; }
	public int Quantity { get; set; } = 1;
	public decimal? Amount { get; set; }
	public EProductExtraType Type { get; set; }
	/// <summary>
	/// True only when Type is DecimalInput; every other type gives false, whatever Amount holds.
	/// </summary>
	public bool IsFreeFormRequest => Type == EProductExtraType.DecimalInput;
}
