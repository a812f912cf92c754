namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

/// <summary>
/// Settings of a card payment provider. Mandatory says which billing address fields the provider
/// shows and requires.
/// </summary>
public class CardPaymentProviderSettings : PaymentProviderSettings
{
    public bool AllowPaymentPlanCapture { get; set; }
    public bool BillingAddressRequired { get; set; }
    public BillingAddressSettings Mandatory { get; set; } = new();
}
