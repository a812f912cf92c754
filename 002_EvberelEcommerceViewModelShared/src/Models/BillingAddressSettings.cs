namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// Which billing address fields a payment provider shows and which it requires.
/// </summary>
public class BillingAddressSettings
{
    public BillingAddressFieldSettings MandatorySettings { get; set; } = new();
    public BillingAddressFieldSettings VisibleSettings { get; set; } = new();
}
