namespace Evberel.Components.Client;

/// <summary>
/// The event argument that IEvberelBannerService raises for each banner to show.
/// </summary>
public class BannerRequestSource
{
    public BannerRequestSource(BannerRequest request)
    {
        Request = request;
    }

    public BannerRequest Request { get; }
}
