/*
 * Success is true only when Result is set and Errors is null or empty.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class CheckoutResponse : IResponse<CheckoutInfo>
{
  public CheckoutInfo Result { get; set; }
  public List<string> Errors { get; set; }

  public bool Success => (Errors == null || !Errors.Any()) && Result != null;
}
