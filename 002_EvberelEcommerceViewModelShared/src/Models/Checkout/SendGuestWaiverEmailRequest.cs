using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

/// <summary>
/// Where to send a waiver (or its signed copy) for a guest.
/// </summary>
public class SendGuestWaiverEmailRequest
{
    public int WaiverId { get; set; }
    public int? GuestId { get; set; }
    public WaiverSendMode WaiverSendMode { get; set; }
    public string WaiverEmail { get; set; }
    public bool Signed { get; set; }
    public bool SendSignedCopy { get; set; }
    public string SendSignedCopyEmail { get; set; }
}
