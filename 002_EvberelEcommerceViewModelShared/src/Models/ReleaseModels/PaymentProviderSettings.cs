/*
 * Per-provider switches for whether it is enabled and whether it may be used for stored value
 * top-ups.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

public class PaymentProviderSettings
{
    public bool Enabled { get; set; }
    public bool AllowStoredValueTopUp { get; set; }
}
