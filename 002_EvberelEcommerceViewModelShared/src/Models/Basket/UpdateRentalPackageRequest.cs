/*
 * Asks to switch one basket line to another rental package.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class UpdateRentalPackageRequest
{
	public string LineId { get; set; }
    public int RentalPackageId { get; set; }
}
