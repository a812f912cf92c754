namespace Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

/// <summary>
/// One waiver of a guest at checkout, with where it is to be sent and whether it is signed.
/// PreviouslySigned marks a waiver that was already signed before this checkout.
/// </summary>
public class WaiverInfo
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool Signed { get; set; }
    public bool PreviouslySigned { get; set; }
    public WaiverSendMode WaiverSendMode { get; set; }
    public string WaiverEmail { get; set; }
    public bool SendSignedCopy { get; set; }
    public string SendSignedCopyEmail { get; set; }
    /// <summary>
    /// Set by the client when the waiver fails checkout validation; null when it is fine.
    /// </summary>
    public string ValidationErrorMessage { get; set; }
}
