namespace Evberel.Components.Shared;

/// <summary>
/// Supplied by the app: how long a banner opened without an explicit timeout stays up.
/// </summary>
public interface IEvberelBannerDisplayTimeService
{
    int GetDefaultTimeInMilliseconds();
}
