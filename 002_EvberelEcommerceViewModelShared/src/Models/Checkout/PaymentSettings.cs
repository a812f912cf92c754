/*
 * Holds the switch for promo code entry, plus the promo code label and the messages shown after
 * applying or removing a code.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

/// <summary>
/// Texts of the payment step.
/// </summary>
public class PaymentSettings
{
    public bool PromoCodeEntryEnabled { get; set; }
    public string PromoCodeLabel { get; set; }
    public string ApplyPromoSuccessMessage { get; set; }
    public string ApplyPromoFailureMessage { get; set; }
    public string RemovePromoSuccessMessage { get; set; }
}
