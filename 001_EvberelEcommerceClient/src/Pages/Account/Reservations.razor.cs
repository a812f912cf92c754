/*
 * Shows the reservations booked on one order line and lets the user reschedule one of them. On
 * initialization, the order locator and line id from the route are used to fetch the guest and
 * reservation data inside _eventSelectorMonitor, so the page shows a loader until that finishes.
 * The render tree is built by hand: a heading with a back button, the guest name and order label,
 * and then a reservations area that nests a second status view bound to
 * _updateReservationActivityMonitor. When ReservationsList confirms a new event, SubmitReschedule
 * checks AllowReschedule and asks for confirmation in a modal. It then sends the update, and
 * either navigates to the confirmation page or shows an error banner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.Modals;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Account
{
    /// <summary>
    /// Only authorized users reach this page, and the two route segments bind to the Locator and
    /// LineId parameters below.
    /// </summary>
    [Authorize]
    [Layout(typeof(AccountLayout))]
    [Route("/account/overview/orders/{Locator}/reservations/{LineId}")]
    public class Reservations : ComponentBase
    {
        [Inject]
        private IAccountReservationsApi _accountReservationsApi { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject] 
        private IEvberelModalService _modalService { get; set; }
        [Inject]
        private IEvberelBannerService _bannerService { get; set; }
        [Inject]
        private IStringLocalizer<Reservations> _localizer { get; set; }
        [Inject]
        private IAccountOrderApi _accountOrderApi { get; set; }
        /// <summary>
        /// The list starts empty rather than null. The failure warning in RenderReservations is
        /// therefore shown only if the API response itself carries null reservations.
        /// </summary>
        private List<OrderReservationInfo> _reservations = new();
        /// <summary>
        /// Tracks the initial load. The outer ActivityStatusView swaps its loader for
        /// RenderReservations based on this monitor.
        /// </summary>
        private ActivityMonitor _eventSelectorMonitor = new();
        /// <summary>
        /// Covers a whole reschedule, from the list callback through the modal and the update call.
        /// The update call inside SubmitReschedule is also run through this same monitor.
        /// </summary>
        private ActivityMonitor _updateReservationActivityMonitor = new();
        private OrderLineInfo _line;
        /// <summary>
        /// Set from the load response and sent back unchanged in the reschedule request.
        /// </summary>
        private int? _guestId;
        private string _guestName;
        private DateTime? _defaultDate;

        [Parameter]
        public string Locator { get; set; }
        [Parameter]
        public string LineId { get; set; }

        private string _pageTitle => _localizer["Reservations"].Value;

        /// <summary>
        /// Sequence numbers are literal constants per call site, and the optional branches keep
        /// their own numbers. This lets Blazor's diffing match elements across renders whether or
        /// not a branch was taken.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // One fragment serves both the EvberelTitle component and the visible H2 heading, so
            // the two always show the same localized text.
            RenderFragment pageTitle = b => b.AddContent(0, _pageTitle);

            builder.OpenComponent<EvberelTitle>(0);
            builder.AddAttribute(1, "ChildContent", pageTitle);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "py-4");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "mb-2");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex w-100 justify-content-between");
            builder.OpenComponent<Text>(10);
            builder.AddAttribute(11, "Typography", Typography.H2);
            builder.AddAttribute(12, "ChildContent", pageTitle);
            builder.CloseComponent();
            // The back link is built from Locator, so it is left out when the route supplied no
            // usable locator.
            if (!string.IsNullOrWhiteSpace(Locator))
            {
                builder.OpenComponent<Button>(13);
                builder.AddAttribute(14, "Variant", Variant.Secondary);
                builder.AddAttribute(15, "Size", ButtonSize.Small);
                builder.AddAttribute(16, "Href", $"/account/overview/orders/{Locator}");
                builder.AddAttribute(17, "CssClass", "evberel-bg--primary text-white");
                builder.AddAttribute(18, "ChildContent", new RenderFragment(b => b.AddContent(0, _localizer["Back"].Value)));
                builder.CloseComponent();
            }
            builder.CloseElement();

            // The guest name and order label appear only once there is at least one reservation to
            // show.
            if (_reservations?.Any() == true)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "d-flex flex-column gap-1");
                if (!string.IsNullOrWhiteSpace(_guestName))
                {
                    builder.OpenComponent<Text>(21);
                    builder.AddAttribute(22, "Typography", Typography.H4);
                    builder.AddAttribute(23, "DisableMargin", true);
                    builder.AddAttribute(24, "ChildContent", new RenderFragment(b => b.AddContent(0, _guestName)));
                    builder.CloseComponent();
                }
                if (!string.IsNullOrWhiteSpace(Locator))
                {
                    builder.OpenComponent<Text>(25);
                    builder.AddAttribute(26, "DisableMargin", true);
                    // The locator is passed as a format argument. With a resource that keeps the
                    // key's pattern, a locator of ABC123 renders as "Order ABC123".
                    builder.AddAttribute(27, "ChildContent", new RenderFragment(b => b.AddContent(0, _localizer["Order {0}", Locator].Value)));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            builder.CloseElement();

            // Shows the loading message while _eventSelectorMonitor is busy, and renders
            // RenderReservations after it finishes.
            builder.OpenComponent<ActivityStatusView>(28);
            builder.AddAttribute(29, "Monitor", _eventSelectorMonitor);
            builder.AddAttribute(30, "Loading", new RenderFragment(b => RenderLoader(b, _localizer["We're loading your reservations."].Value)));
            builder.AddAttribute(31, "Loaded", new RenderFragment(RenderReservations));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        private static void RenderLoader(RenderTreeBuilder builder, string message)
        {
            builder.OpenComponent<Loader>(0);
            builder.AddAttribute(1, "Message", message);
            builder.CloseComponent();
        }

        /// <summary>
        /// Chooses one of three outcomes. A non-empty list gets the rebooking-aware list view. A
        /// null list after loading gets the failure warning. Anything else, such as an empty list,
        /// gets the no-content warning with a link back to the orders page.
        /// </summary>
        private void RenderReservations(RenderTreeBuilder builder)
        {
            if (_reservations != null && _reservations.Any())
            {
                builder.OpenComponent<ActivityStatusView>(0);
                builder.AddAttribute(1, "Monitor", _updateReservationActivityMonitor);
                builder.AddAttribute(2, "Loading", new RenderFragment(b => RenderLoader(b, _localizer["Rebooking Reservation"].Value)));
                builder.AddAttribute(3, "Loaded", new RenderFragment(RenderReservationsList));
                builder.CloseComponent();
                return;
            }

            // Null here means the response carried no reservation list, as opposed to an empty
            // one.
            if (!_eventSelectorMonitor.IsLoading && _reservations == null)
            {
                builder.OpenComponent<TaskFailedWarning>(4);
                builder.AddAttribute(5, "Message", _localizer["We are unable to display your reservations at this time."].Value);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<NoContentWarning>(6);
            builder.AddAttribute(7, "Message", _localizer["There are no reservations to display, please change your filter or head to the store to purchase products."].Value);
            builder.AddAttribute(8, "ChildContent", new RenderFragment(b =>
            {
                b.OpenComponent<Button>(0);
                b.AddAttribute(1, "Href", "/account/overview/orders");
                b.AddAttribute(2, "ChildContent", new RenderFragment(c => c.AddContent(0, _localizer["Go Back"].Value)));
                b.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderReservationsList(RenderTreeBuilder builder)
        {
            // Renders nothing outside the browser, for example during server prerendering, so the
            // interactive list appears only once running client-side.
            if (!OperatingSystem.IsBrowser())
            {
                return;
            }

            builder.OpenComponent<ReservationsList>(0);
            builder.AddAttribute(1, "Reservations", _reservations);
            builder.AddAttribute(2, "RescheduleEnabled", true);
            // The callback receives a tuple of the reservation id to replace and the newly chosen
            // event. It runs the full reschedule flow under the update monitor.
            builder.AddAttribute(3, "OnConfirmReschedule", EventCallback.Factory.Create<(int, EProductEventResponse)>(this,
                async v => await _updateReservationActivityMonitor.RunTask(SubmitReschedule(v.Item1, v.Item2))));
            builder.AddAttribute(4, "DefaultDate", _defaultDate);
            // Lets the list reflect that a reschedule is in progress while the update monitor is
            // busy.
            builder.AddAttribute(5, "IsConfirming", _updateReservationActivityMonitor.IsLoading);
            builder.CloseComponent();
        }

        /// <summary>
        /// The data load is awaited through the monitor before the base initialization runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await _eventSelectorMonitor.RunTask(Initialize());
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Fills the guest id, guest name and reservations from a single call keyed by the route's
        /// line id and order locator.
        /// </summary>
        private async Task Initialize()
        {
            var response = await _accountOrderApi.GetLineReservations(new GuestLineReservationsRequest()
            {
                LineId = LineId,
                OrderReference = Locator
            });
            _guestId = response.GuestId;
            _guestName = response.GuestName;
            _reservations = response.Reservations;
        }

        private async Task SubmitReschedule(int reservationIdToReschedule, EProductEventResponse selectedEvent)
        {
            // Looks up the full reservation record for the id reported by the list. The modal and
            // the AllowReschedule check both need it.
            var currentReservation = _reservations.FirstOrDefault(x => x.ReservationId == reservationIdToReschedule);

            // Reservations that disallow rescheduling stop here with a banner, and no modal or API
            // call follows.
            if (!currentReservation.AllowReschedule)
            {
                _bannerService.Open(_localizer["Please contact Guest Services to reschedule this event."], BannerVariant.Danger);
                return;
            }

            // The confirmation modal receives the current reservation and the chosen event as
            // named parameters matching its properties.
            var result = await _modalService.Open(new ModalRequest(typeof(RescheduleConfirmationModal),
                false,
                false,
                new()
                {
                    {nameof(RescheduleConfirmationModal.CurrentReservation), currentReservation},
                    {nameof(RescheduleConfirmationModal.SelectedEvent), selectedEvent}
                }, false));

            // Cancelling the modal leaves everything unchanged.
            if (result.Cancelled)
            {
                return;
            }

            // The request identifies the order, the line, the reservation being replaced and the
            // guest, and names the new event by its id.
            var response = await _updateReservationActivityMonitor.RunTask(_accountReservationsApi.UpdateEventReservation(new EventRescheduleRequest()
            {
                NewEventId = selectedEvent.Id,
                OrderLineId = LineId,
                OrderReference = Locator,
                ReservationIdToReschedule = reservationIdToReschedule,
                GuestId = _guestId
            }));


            if (response.Success)
            {
                // On success the user is sent to the confirmation page for the order id returned
                // by the update.
                _navigationManager.NavigateToConfirmation(response.Result.OrderId);
            }
            else
            {
                _bannerService.Open(_localizer["An error occurred trying to reschedule the reservation. Please cancel and try again later."], BannerVariant.Danger);
            }

            // Re-renders the page so the monitor state and any banner shown above take effect in
            // the view.
            StateHasChanged();
        }
    }
}
