/*
 * Header component whose exit action clears the "GuestServicesMode" entry from local storage and
 * then navigates to the site root.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Evberel.Core;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;
using Evberel.Ecommerce.Client.Localization;
using Microsoft.Extensions.Localization;
using System;

namespace Evberel.Components.Client
{
    public partial class GuestServicesHeader : ComponentBase, IAsyncDisposable
    {
        [Inject]
        private ILocalStorageService _localStorageService { get; set; }

        [Inject]
        private ISessionStorageService _sessionStorageService { get; set; }

        [Inject]
        private IBootstrapState _bootstrapState { get; set; }

        [Inject]
        private IStringLocalizer<SharedLocalization> _sharedLocalizer { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        public async Task ExitGuestServices()
        {
            // The removal is awaited before navigating, so the key is already gone when navigation
            // starts.
            await _localStorageService.RemoveItemAsync("GuestServicesMode");
            // With forceLoad and replace both false, this is a client-side navigation that adds a
            // new history entry instead of reloading the page.
            _navigationManager.NavigateTo("/", false, false);
        }

        public async ValueTask DisposeAsync()
        {
        }
    }
}
