/*
 * Success checks only that Errors, which starts empty, has no entries; Result is not checked.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
  public class CheckoutValidationResponse : IResponse<CheckoutValidationInfo>
  {
    public CheckoutValidationInfo Result { get; set; }
    public List<string> Errors { get; set; } = new();

    public bool Success => !Errors.Any();
  }
}
