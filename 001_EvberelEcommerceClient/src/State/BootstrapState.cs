/*
 * Holds the client's bootstrap information and seeds it at construction from Blazor's
 * PersistentComponentState under the key "Bootstrap" when that entry exists, so data saved during
 * prerendering can be reused without fetching it again. It also exposes a came-from-login flag and
 * an AuthReady completion source whose task callers can await until it is completed elsewhere.
 * Init does no work and returns a completed task.
 */
using Blazored.LocalStorage;

using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.State;

using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.Shared.Serialization;
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.State
{
    public class BootstrapState : StateContext, IBootstrapState
    {
        private readonly PersistentComponentState _persistingState;

        public bool CameFromLogin { get; set; } = false;
        public Task Init()
        {

            return Task.CompletedTask;
        } 
        public State<BootstrapInfo> Bootstrap { get; set; } = new State<BootstrapInfo>();
        public TaskCompletionSource AuthReady { get; set; } = new TaskCompletionSource();

        public BootstrapState(ISyncLocalStorageService syncLocalStorageService, ICookieStorage cookieStorage,
            PersistentComponentState persistingState) : base(syncLocalStorageService, cookieStorage)
        {
            _persistingState = persistingState;

            if (_persistingState.TryTakeFromJson<BootstrapInfo>("Bootstrap", out var build))
            {

                Bootstrap.SetItem(build);
            }
        }
    }
}
