/*
 * Wraps the bootstrap API call in a LazyWrapper built from three delegates. The first fetches
 * through IBootstrapApi.GetBootstrap, the second stores the result in a private BootstrapState,
 * and the third reads that value back. State.BootstrapState.Init awaits this wrapper's LazyGet to
 * fill its container. Dispose does nothing.
 */
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.State;
using System;
using TraderX.Core.Components.UI;

namespace Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services
{
    public class BootstrapService : IDisposable
    {
        private readonly BootstrapState _bootstrapState;
        private IBootstrapApi _bootstrapApi;

        public LazyWrapper<BootstrapInfo?> BootstrapInfoWrapper { get; }

        public BootstrapService(IBootstrapApi? bootstrapApi)
        {
            // This is the single-property StateManagement.State.BootstrapState, owned only by this
            // service. It is separate from the persisted State.BootstrapState.
            _bootstrapState = new BootstrapState();
            _bootstrapApi = bootstrapApi;

            BootstrapInfoWrapper = new LazyWrapper<BootstrapInfo?>(
                async () =>
                {
                    return await _bootstrapApi.GetBootstrap();
                },
                (BootstrapInfo? bootstrapSettings) =>
                {
                    _bootstrapState.BootstrapInfo = bootstrapSettings;
                },
                () => _bootstrapState.BootstrapInfo
            );
        }

        public void Dispose()
        {

        }
    }
}
