/*
 * One tax line: the name to display and its amount.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

public class TaxInfo
{
    public string DisplayName { get; set; }
    public decimal Amount { get; set; }
}
