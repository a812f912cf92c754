/*
 * Holds the bootstrap settings in a State container so components can read them. Init fills the
 * container by awaiting BootstrapService's lazy wrapper. Persist writes the current value into
 * PersistentComponentState under the key "Bootstrap" when the host persists component state.
 * CameFromLogin is a shared flag: UserService reads it and clears it after a login. Dispose
 * releases the persisting registration.
 */
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.State
{
    public class BootstrapState : IBootstrapState, IDisposable
    {
        private readonly PersistentComponentState? _persistingState;
        private readonly BootstrapService _bootstrapService;
        private PersistingComponentStateSubscription persistingSubscription;

        public bool CameFromLogin { get; set; }
        public TaskCompletionSource AuthReady { get; set; }

        /// <summary>
        /// Starts with an empty BootstrapInfo instead of null, so Persist has a value to write even
        /// before Init runs.
        /// </summary>
        public State<BootstrapInfo> Bootstrap { get; set; } = new State<BootstrapInfo>(new BootstrapInfo());
        public State<string> LocationId { get; set; } = new State<string>();

        public BootstrapState(PersistentComponentState? persistingState, BootstrapService bootstrapService)
        {
            _persistingState = persistingState;
            _bootstrapService = bootstrapService;
            // The host calls Persist through this registration when it saves state, and Dispose
            // removes the registration again.
            persistingSubscription = persistingState.RegisterOnPersisting(Persist);
        }

        public async Task Init()
        {
            await Bootstrap.SetItemAsync(_bootstrapService.BootstrapInfoWrapper.LazyGet());
        }

        public Task Persist()
        {
            // The key comes from nameof(Bootstrap), which is "Bootstrap". Any reader that calls
            // TryTakeFromJson must use the same string.
            _persistingState.PersistAsJson(nameof(Bootstrap), Bootstrap.GetItem());

            return Task.CompletedTask;
        }

        public void Dispose()
        {
            persistingSubscription.Dispose();
        }
    }
}
