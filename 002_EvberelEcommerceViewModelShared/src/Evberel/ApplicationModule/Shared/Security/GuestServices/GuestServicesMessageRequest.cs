namespace Evberel.ApplicationModule.Shared.Security.GuestServices;

/// <summary>
/// Real-time message about a guest services editing session on a basket (operator joined,
/// client disconnected, basket released).
/// </summary>
public class GuestServicesMessageRequest
{
    public string OrderReference { get; set; }
    public bool IsConnected { get; set; }
    public bool ClientManualDisconnect { get; set; }
    public bool GuestServicesReleasedBasket { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// First name of the operator who joined.
    /// </summary>
    public string Operator { get; set; }
    /// <summary>
    /// Where the guest's client should navigate after the basket is released.
    /// </summary>
    public string RedirectTo { get; set; }
}
