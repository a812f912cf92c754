using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

/// <summary>
/// The waivers of the basket's guests, grouped by who may sign them.
/// </summary>
public class CheckoutWaiverResponse
{
    public bool HasWaiversToSign { get; set; }
    public bool CanSkip { get; set; }
    public bool AllowToSkip { get; set; }
    public bool CanCheckout { get; set; }
    public WaiverGuestInfo WaiverGuestMustBeSignedByPurchaser { get; set; }
    public List<WaiverGuestInfo> WaiverGuestsCanBeSignedByPurchaser { get; set; } = new();
    public List<WaiverGuestInfo> WaiverGuestsMustBeSignedByOthers { get; set; } = new();
}
