/*
 * Closes the cascaded modal when the injected notification service raises its disconnect event,
 * and passes the event's string on as the close result. The handler is attached when the component
 * initializes and detached in Dispose. The two must stay paired, or the service keeps a reference
 * to this component and calls it after the modal is gone.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Localization;
using Evberel.Components.Client.Services;
using System;
using System.Threading.Tasks;

namespace Evberel.Components.Client
{
    public partial class GuestServicesAssistanceModal : ComponentBase, IDisposable
    {
        [CascadingParameter]
        public ModalInstance Instance { get; set; }
        [Parameter]
        public string Title { get; set; }
        [Parameter]
        public string Content { get; set; }
        [Parameter]
        public bool HideCancel { get; set; } = false;
        [Parameter]
        public string Message { get; set; }
        [Parameter]
        public bool TextCenter { get; set; } = true;
        [Parameter]
        public string ActionText { get; set; } = "Confirm";
        [Inject]
        private IStringLocalizer<GuestServicesAssistanceModal> _localizer { get; set; }

        [Inject]
        private RealTimeNotificationService _notificationService { get; set; }

        protected override Task OnInitializedAsync()
        {
            _notificationService.OnGSDisconnectMessageReceived += HandleGsDisconnection;

            return base.OnInitializedAsync();
        }

        private void HandleGsDisconnection(string redirectstring)
        {
            // Instance is a cascading parameter, so it stays null when the component renders
            // outside a modal; the event is then ignored.
            if (Instance is not null)
            {
                Instance.Close(redirectstring);
            }
        }

        /// <summary>
        /// Removing the same handler that was added stops later disconnect events from reaching a
        /// disposed component.
        /// </summary>
        public void Dispose()
        {
            _notificationService.OnGSDisconnectMessageReceived -= HandleGsDisconnection;
        }
    }
}
