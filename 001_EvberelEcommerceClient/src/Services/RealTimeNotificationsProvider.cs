/*
 * A component that renders nothing and connects the page to real-time guest services
 * notifications. In client render mode it connects the notification service and joins the group
 * named by the current basket's order reference. It opens the assistance modal at once when an
 * operator is already active and no guest services mode is set. After that, a connect message from
 * the service opens the same modal. Cancelling the modal disconnects the guest, while a non-empty
 * string result is navigated to with a full page load. DisposeAsync unsubscribes the handler and
 * disposes the notification service.
 */
using Evberel.Components.Client;
using Evberel.Components.Client.Services;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TraderX.Core.Shared.Client.RenderMode;

namespace Evberel.Ecommerce.Client.Services
{
    public class RealTimeNotificationsProvider : ComponentBase, IAsyncDisposable
    {
        [Inject]
        private GuestServicesService _gsService { get; set; }

        [Inject]
        private IStringLocalizer<RealTimeNotificationsProvider> _localizer { get; set; }

        [Inject]
        private IRenderMode RenderMode { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IEvberelModalService _evberelModalService { get; set; }

        [Inject]
        private IBasketApi _basketApi { get; set; }

        [Inject]
        private IEvberelState _evberelState { get; set; }

        [Inject]
        private RealTimeNotificationService _notificationService { get; set; }

        private ModalResult modalResult;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }

        protected override async Task OnInitializedAsync()
        {
            // Outside client render mode no connection, group or handler is set up.
            if (RenderMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
            {
                await _notificationService.Connect();

                var basket = await _basketApi.Get();
                // Without a basket order reference there is no group to join, so the
                // active-operator check is skipped as well.
                if (basket != null && basket.Result != null && !string.IsNullOrEmpty(basket.Result.OrderReference))
                {
                    await _notificationService.JoinGroup(basket.Result.OrderReference);

                    var response = await _gsService.GetActiveOperator(basket.Result.OrderReference);
                    if (response != null && _evberelState.GuestServicesMode.GetItem() == null)
                        await OpenModal(response.OperatorFirstName);
                }

                // Attached only after any modal opened above has closed, so connect messages that
                // arrive before then are not handled here.
                _notificationService.OnGSConnectMessageReceived += HandleGSConnection;
            }

            await base.OnInitializedAsync();
        }

        private async Task HandleGSConnection(string operatorName)
        {
            await OpenModal(operatorName);
        }

        private async Task OpenModal(string operatorName)
        {
            var basket = _evberelState.Basket.GetItem();
            // The operator name fills the {0} placeholder. With a name, the untranslated title
            // reads "Please wait while <name> assists you."; without one it reads "Please wait
            // while we assist you."
            var title = _localizer["Please wait while {0}", !string.IsNullOrEmpty(operatorName) ? operatorName + " assists you." : "we assist you."].Value;
            var message = _localizer["Please leave this window open while we help you."].Value;

            modalResult = await _evberelModalService.Open(new ModalRequest(
            typeof(GuestServicesAssistanceModal),
            true,
            true,
            new Dictionary<string, object>
            {
                { "Title", title },
                { "Message", message }
            }));

            if (modalResult.Cancelled)
            {
                // The order reference comes from the basket held in state, not from the basket
                // fetched during initialization.
                await _gsService.GuestDisconnect(basket.OrderReference, _localizer["Disconnected by Client"].Value);
            }
            else
            {
                var result = modalResult.Result as String;
                if (result != null && !String.IsNullOrEmpty(result))
                {
                    // forceLoad true makes the browser load the URL fresh instead of routing
                    // within the app.
                    _navigationManager.NavigateTo(result, true);
                }
            }
        }

        public async ValueTask DisposeAsync()
        {
            // Removing a handler that was never attached has no effect, so the same code also
            // serves when initialization never subscribed.
            if (_notificationService != null)
            {
                _notificationService.OnGSConnectMessageReceived -= HandleGSConnection;
                await _notificationService.DisposeAsync();
            }
        }
    }
}
