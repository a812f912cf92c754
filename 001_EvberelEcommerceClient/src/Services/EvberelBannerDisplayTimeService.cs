/*
 * Supplies the default banner display time by reading BannerDisplayTimeInMilliseconds from the
 * bootstrap settings on every call, so it always reflects the current bootstrap item.
 */
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.State;

namespace Evberel.Ecommerce.Client.Services;

public class EvberelBannerDisplayTimeService : IEvberelBannerDisplayTimeService
{
    private readonly IBootstrapState _bootstrapState;

    public EvberelBannerDisplayTimeService(IBootstrapState bootstrapState)
    {
        _bootstrapState = bootstrapState;
    }

    public int GetDefaultTimeInMilliseconds()
    {
        return _bootstrapState.Bootstrap.GetItem().Settings.BannerDisplayTimeInMilliseconds;
    }
}
