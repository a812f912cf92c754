using Evberel.Components.Client;

namespace Evberel.Components.Shared;

/// <summary>
/// Shows banner messages. EvberelBannerProvider listens to BannerRequested and shows them.
/// </summary>
public interface IEvberelBannerService
{
    event EventHandler<BannerRequestSource> BannerRequested;

    void Open(BannerRequest request);

    /// <summary>
    /// Shows the message for the app's default display time (IEvberelBannerDisplayTimeService).
    /// </summary>
    void Open(string message, BannerVariant bannerVariant = BannerVariant.Primary);

    void Open(string message, BannerVariant bannerVariant, int timeout);
}
