/*
 * Reports whether a start date passed validation, with a message to show.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class UpdateFixedStartDateValidationResponse
{
    public bool IsValid { get; set; }
    public string ValidationMessage { get; set; }
}
