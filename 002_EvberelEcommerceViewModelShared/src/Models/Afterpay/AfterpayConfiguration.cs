/*
 * Holds Afterpay settings: whether it is used, its currency, a minimum and maximum amount, and a
 * constant declined status string.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay;

public class AfterpayConfiguration
{
    public const string Declined = "DECLINED";

    public bool UseAfterpay { get; set; }
    public string Currency { get; set; }
    public decimal AfterpayMinimumAmount { get; set; }
    public decimal AfterpayMaximumAmount { get; set; }
}
