namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

public class DefaultCreditCardSurchargeSettings
{
    /// <summary>
    /// Surcharge rate for card payments, as the server sends it.
    /// </summary>
    public decimal DefaultSurchargeRate { get; set; }
}
