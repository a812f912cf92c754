namespace Evberel.Components.Client;

/// <summary>
/// A banner message for EvberelBannerProvider. A Timeout of zero or less keeps the banner until it
/// is clicked.
/// </summary>
public class BannerRequest
{
    public BannerRequest()
    {
    }

    public BannerRequest(string message, BannerVariant bannerVariant = BannerVariant.Primary, int timeout = 3000)
    {
        Message = message;
        BannerVariant = bannerVariant;
        Timeout = timeout;
    }

    public string Message { get; set; }
    public BannerVariant BannerVariant { get; set; }

    /// <summary>
    /// Milliseconds before the banner closes by itself.
    /// </summary>
    public int Timeout { get; set; }
}
