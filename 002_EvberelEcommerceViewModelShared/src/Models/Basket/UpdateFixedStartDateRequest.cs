/*
 * Asks to change the fixed start date on one basket line.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class UpdateFixedStartDateRequest
{
	public string LineId { get; set; }
    public DateTime StartDate { get; set; }
}
