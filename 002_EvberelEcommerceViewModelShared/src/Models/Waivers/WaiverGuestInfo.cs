namespace Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

/// <summary>
/// A guest and the waivers they need. MaskedEmail is the guest's own email, partly hidden, or
/// empty when the guest has none.
/// </summary>
public class WaiverGuestInfo
{
    public int? GuestId { get; set; }
    public string GuestName { get; set; }
    public string MaskedEmail { get; set; }
    public List<WaiverInfo> Waivers { get; set; } = new();
}
