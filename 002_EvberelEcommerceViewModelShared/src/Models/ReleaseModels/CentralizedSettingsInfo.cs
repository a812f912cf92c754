namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

/// <summary>
/// Site-wide feature switches and the payment provider settings.
/// </summary>
public class CentralizedSettingsInfo
{
    public bool EnableTermsAndConditions { get; set; }
    public bool EnableNewsLetterSubscription { get; set; }
    public bool EnableStatistics { get; set; }
    public bool EnableStoredValuePayment { get; set; }
    public bool EnableStoredValueTopUp { get; set; }
    public bool EnableStoredValueTransactionHistory { get; set; }

    public CardPaymentProviderSettings TriCardDogSettings { get; set; } = new();
    public CardPaymentProviderSettings WindcaveSettings { get; set; } = new();
    public PaymentProviderSettings WorldlineOnlineEftposSettings { get; set; } = new();
    public string WorldlineOnlineEftposDisplayDescription { get; set; }
    public string WorldlineOnlineEftposAssistText { get; set; }
    /// <summary>
    /// Localizer template shown while a Worldline payment is still open; {0} is the provider's
    /// description.
    /// </summary>
    public string OutstandingWorldlineTransactionMessage { get; set; }
}
