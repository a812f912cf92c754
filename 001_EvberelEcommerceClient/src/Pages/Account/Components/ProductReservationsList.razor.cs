/*
 * Shows a guest product's reservations as tables grouped by event series, and lets the guest pick
 * a new event for one reservation at a time. BuildRenderTree groups the reservations and gives
 * each group a table with desktop columns, a mobile card and an expandable row. A Reschedule
 * button calls SetExpanded, which toggles the expanded row and clears any earlier choice. The
 * expanded row hosts an EventSelector that searches through GetEProductEvents and reports choices
 * to OnEventSelected. SubmitReschedule then hands the reservation id and the chosen event to the
 * parent's OnConfirmReschedule; the parent does the actual rescheduling and reports progress back
 * through IsConfirming.
 */
using System.Linq.Expressions;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;
using Evberel.Ecommerce.Client.Shared.Components.EvberelTable;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Account.Components
{
    /// <summary>
    /// Builds its render tree by hand, so every element and attribute below needs a sequence
    /// number; numbers only need to be unique within the same builder or region.
    /// </summary>
    public class ProductReservationsList : ComponentBase
    {
        /// <summary>
        /// SVG inner markup handed to Icon for the date line of the mobile card.
        /// </summary>
        private const string CalendarIconMarkup = "<path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 6.746a1.5 1.5 0 0 1 1.5-1.5h15.42a1.5 1.5 0 0 1 1.5 1.5v12.963a1.5 1.5 0 0 1-1.5 1.5H4.29a1.5 1.5 0 0 1-1.5-1.5V6.746Z\" clip-rule=\"evenodd\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 10.158h18.42M7.702 7.088V2.79m8.596 4.298V2.79M6.781 13.227a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614M12 13.227a.307.307 0 1 0 0 .615.307.307 0 0 0 0-.615m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m5.219-4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614\"/>";

        /// <summary>
        /// SVG inner markup handed to Icon for the time-range line of the mobile card.
        /// </summary>
        private const string ClockIconMarkup = "<circle cx=\"12\" cy=\"12.25\" r=\"9.25\" stroke=\"currentColor\" stroke-width=\"1.5\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-width=\"1.5\" d=\"M12 7.25v5m4.33 2.5L12 12.25\"/>";

        [Parameter]
        public GuestProductInfo GuestProduct { get; set; } = new GuestProductInfo();

        /// <summary>
        /// Gates the Actions column, the card's Reschedule button and SubmitReschedule itself.
        /// </summary>
        [Parameter]
        public bool RescheduleEnabled { get; set; } = false;

        /// <summary>
        /// Receives the expanded reservation's id and the chosen event; it is raised only from
        /// SubmitReschedule.
        /// </summary>
        [Parameter]
        public EventCallback<(int, EProductEventResponse)> OnConfirmReschedule { get; set; }

        /// <summary>
        /// Passed through unchanged to the EventSelector.
        /// </summary>
        [Parameter]
        public DateTime? DefaultDate { get; set; }

        /// <summary>
        /// Set by the parent while it confirms. While it is true, the selector shows as loading,
        /// the submit button is disabled and reads "Rescheduling...", and SubmitReschedule does
        /// nothing.
        /// </summary>
        [Parameter]
        public bool IsConfirming { get; set; } = false;

        [Inject]
        private IEProductApi _eProductApi { get; set; }

        [Inject]
        private IEvberelBannerService _bannerService { get; set; }

        [Inject]
        private IStringLocalizer<ProductReservationsList> _localizer { get; set; }

        /// <summary>
        /// Wraps the event search; its IsLoading drives the selector's loading state and the button
        /// label, and ActivityStatusView uses it to show the submit button.
        /// </summary>
        private ActivityMonitor _reservationsActivityMonitor = new();
        /// <summary>
        /// Null means no row is expanded. A single id means at most one reservation can show the
        /// selector at a time.
        /// </summary>
        private int? _expandedReservationId = null;

        /// <summary>
        /// Holds the last successful search result. A failed search leaves it unchanged, so the
        /// selector gets the previous list back.
        /// </summary>
        private List<EProductEventResponse> _events = new();
        private EProductEventResponse? _selectedEvent = null;

        /// <summary>
        /// Null means the selector is seeded from the reservation's own attributes. After a
        /// selection, the selector's list is kept so the choices survive re-renders; SetExpanded
        /// resets it to null.
        /// </summary>
        private List<AttributeSelection>? _attributeSelections;

        /// <summary>
        /// Submitting needs a chosen event; the reservation id and the flags are checked again in
        /// SubmitReschedule.
        /// </summary>
        private bool _canSubmit
        {
            get
            {
                return _selectedEvent is not null;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // OrderBy on the nullable key puts reservations with no series (null) before any
            // numbered series. For example, keys 3, null and 1 render in the order null, 1, 3.
            var reservationGroups = GuestProduct.Reservations
                .GroupBy(r => r.EventSeriesId)
                .OrderBy(g => g.Key);

            foreach (IGrouping<int?, GuestReservationInfo> groupedReservations in reservationGroups)
            {
                // A heading is written only for a real series whose name is not blank. The null
                // group and unnamed series go straight to their table.
                if (groupedReservations.Key.HasValue)
                {
                    GuestReservationInfo? info = groupedReservations.FirstOrDefault();
                    if (info is not null && !string.IsNullOrWhiteSpace(info.EventSeriesName))
                    {
                        builder.OpenComponent<Text>(0);
                        builder.AddAttribute(1, "Typography", Typography.H6);
                        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, info.EventSeriesName)));
                        builder.CloseComponent();
                    }
                }

                builder.OpenComponent<EvberelTable<GuestReservationInfo>>(4);
                builder.AddAttribute(5, "Items", groupedReservations);
                // Rows are compared against the single expanded id, so clicking Reschedule on any
                // row re-renders every table but expands only the matching row.
                builder.AddAttribute(6, "IsRowExpanded", (Func<GuestReservationInfo, bool>)(r => r.Id == _expandedReservationId));
                builder.AddAttribute(7, "DesktopContent", RenderColumns(groupedReservations));
                // Each fragment also captures the group, because the reschedule button depends on
                // whether the group has a series key.
                builder.AddAttribute(8, "MobileTemplate", (RenderFragment<GuestReservationInfo>)(context => RenderCard(context, groupedReservations)));
                builder.AddAttribute(9, "ExpandContent", (RenderFragment<GuestReservationInfo>)(context => RenderRescheduleSelector(context, groupedReservations)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Always adds a Date column. Tiered-priced products then get a single Description column
        /// built from the related product name; other products get description, start time and end
        /// time columns. An Actions column follows only when rescheduling is enabled. Each column
        /// takes a distinct region number, 0 to 5, so switching branches does not confuse diffing.
        /// </summary>
        private RenderFragment RenderColumns(IGrouping<int?, GuestReservationInfo> groupedReservations) => builder =>
        {
            AddColumn(builder, 0, null, _localizer["Date"],
                r => RenderCellText(DateExtensions.ToShortDateString(r.EventStartTime)));

            if (!GuestProduct.IsTieredPriced)
            {
                AddColumn(builder, 1, r => r.EventDescription, _localizer["Description"],
                    r => RenderDescriptionCell(r.EventDescription, r.EProductConfirmationText));
                AddColumn(builder, 2, r => r.EventStartTime, _localizer["Start Time"],
                    r => RenderCellText(r.EventStartTime.ToString("h:mm tt")));
                AddColumn(builder, 3, r => r.EventEndTime, _localizer["End Time"],
                    r => RenderCellText(r.EventEndTime.ToString("h:mm tt")));
            }
            else
            {
                AddColumn(builder, 4, r => r.RelatedEProductName, _localizer["Description"],
                    r => RenderDescriptionCell(r.RelatedEProductName, r.EProductConfirmationText));
            }

            if (RescheduleEnabled)
            {
                // The button appears only for reservations outside any series that report
                // CanReschedule. Rows in a series get an empty actions cell.
                AddColumn(builder, 5, null, _localizer["Actions"], reservation => cell =>
                {
                    if (!groupedReservations.Key.HasValue && reservation.CanReschedule)
                    {
                        cell.AddContent(0, RenderRescheduleButton(reservation.Id, "my-1 text-white"));
                    }
                });
            }
        };

        /// <summary>
        /// OpenRegion gives each column its own sequence scope, so the inner numbers 0 to 3 can
        /// repeat across columns. The For attribute is set only when a field expression is given;
        /// Date and Actions pass none.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<GuestReservationInfo, object>>? forField, string header, RenderFragment<GuestReservationInfo> cellTemplate)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EvberelTableColumn<GuestReservationInfo>>(0);
            if (forField is not null)
            {
                builder.AddAttribute(1, "For", forField);
            }
            builder.AddAttribute(2, "HeaderContent", RenderCellText(header));
            builder.AddAttribute(3, "CellTemplate", cellTemplate);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private static RenderFragment RenderCellText(string? text) => builder =>
        {
            builder.OpenComponent<Text>(0);
            builder.AddAttribute(1, "DisableMargin", true);
            // A null text is passed through as-is to the Text component's content.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, text)));
            builder.CloseComponent();
        };

        /// <summary>
        /// Lays the text and an optional InfoButton side by side. The button is added only when the
        /// confirmation text is not blank.
        /// </summary>
        private static RenderFragment RenderDescriptionCell(string? description, string? confirmationText) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex gap-2");
            builder.AddContent(2, RenderCellText(description));
            if (!string.IsNullOrWhiteSpace(confirmationText))
            {
                builder.OpenComponent<InfoButton>(3);
                builder.AddAttribute(4, "Size", 16);
                builder.AddAttribute(5, "Title", "");
                builder.AddAttribute(6, "Content", confirmationText);
                builder.CloseComponent();
            }
            builder.CloseElement();
        };

        private RenderFragment RenderRescheduleButton(int reservationId, string cssClass) => builder =>
        {
            builder.OpenComponent<Button>(0);
            builder.AddAttribute(1, "Variant", Variant.Secondary);
            builder.AddAttribute(2, "Size", ButtonSize.Small);
            builder.AddAttribute(3, "CssClass", cssClass);
            // Every Reschedule button routes through SetExpanded, which checks AllowReschedule and
            // toggles the row.
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetExpanded(reservationId)));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, (string)_localizer["Reschedule"])));
            builder.CloseComponent();
        };

        /// <summary>
        /// Used only by the mobile card: a caption line holding an icon, a space and the text.
        /// </summary>
        private static RenderFragment RenderIconLine(string iconMarkup, string text) => builder =>
        {
            builder.OpenComponent<Text>(0);
            builder.AddAttribute(1, "Typography", Typography.Caption);
            builder.AddAttribute(2, "DisableMargin", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Icon>(4);
                content.AddAttribute(5, "Markup", iconMarkup);
                content.AddAttribute(6, "Size", 20);
                content.CloseComponent();
                content.AddContent(7, " ");
                content.AddContent(8, text);
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// The card header shows the description and the locator badge. Date and time lines are
        /// skipped for tiered-priced products, mirroring the desktop columns. The full-width button
        /// uses the same three conditions as the Actions column.
        /// </summary>
        private RenderFragment RenderCard(GuestReservationInfo context, IGrouping<int?, GuestReservationInfo> groupedReservations) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-1 p-sm-0");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex justify-content-between align-items-center mb-1");
            builder.OpenComponent<Text>(4);
            builder.AddAttribute(5, "Typography", Typography.Body1);
            builder.AddAttribute(6, "DisableMargin", true);
            builder.AddAttribute(7, "Class", "fw-bold");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, context.EventDescription)));
            builder.CloseComponent();
            builder.OpenComponent<Text>(10);
            builder.AddAttribute(11, "Typography", Typography.Body2);
            builder.AddAttribute(12, "Class", "badge bg-light evberel-text--primary");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddContent(14, context.Locator)));
            builder.CloseComponent();
            builder.CloseElement();

            if (!GuestProduct.IsTieredPriced)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "card-text d-flex flex-column");
                builder.AddContent(17, RenderIconLine(CalendarIconMarkup, DateExtensions.ToShortDateString(context.EventStartTime)));
                // Start and end times are joined into one range, such as "9:00 AM - 10:30 AM".
                builder.AddContent(18, RenderIconLine(ClockIconMarkup, context.EventStartTime.ToString("h:mm tt") + " - " + context.EventEndTime.ToString("h:mm tt")));
                builder.CloseElement();
            }

            if (!groupedReservations.Key.HasValue && context.CanReschedule && RescheduleEnabled)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "w-100");
                builder.AddContent(21, RenderRescheduleButton(context.Id, "my-1 w-100 text-white"));
                builder.CloseElement();
            }

            builder.CloseElement();
        };

        private RenderFragment RenderRescheduleSelector(GuestReservationInfo context, IGrouping<int?, GuestReservationInfo> groupedReservations) => builder =>
        {
            builder.OpenComponent<AnimatedExpander>(0);
            // All rows get this expander, but it opens only for the expanded reservation.
            builder.AddAttribute(1, "Open", _expandedReservationId == context.Id);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(expander =>
            {
                expander.OpenElement(3, "div");
                expander.AddAttribute(4, "class", "d-flex flex-column align-items-center pb-4");
                expander.OpenElement(5, "div");
                expander.AddAttribute(6, "class", "reservation-list__selector d-flex flex-column w-100 p-0 p-sm-2 gap-2");

                expander.OpenComponent<EventSelector>(7);
                expander.AddAttribute(8, "ExpandCards", true);
                // Until the guest picks something, the attributes come fresh from the reservation.
                // Afterwards, the selector's own returned list is fed back.
                expander.AddAttribute(9, "AttributeSelections", _attributeSelections ?? GetAttributeSelections(context.EProductEventAttributes));
                expander.AddAttribute(10, "OnEventSelected", EventCallback.Factory.Create<(EventSelection, List<AttributeSelection>)>(this, e => OnEventSelected(e.Item1, e.Item2)));
                // The product name is taken from the group's first reservation, not from the row
                // being rescheduled.
                expander.AddAttribute(11, "ProductName", groupedReservations.FirstOrDefault().RelatedEProductName);
                expander.AddAttribute(12, "CoreProductId", context.CoreProductId);
                expander.AddAttribute(13, "SearchEventsFunc", (Func<EProductEventRequest, Task<List<EProductEventResponse>>>)GetEProductEvents);
                // Loading shows while the search runs or while the parent confirms.
                expander.AddAttribute(14, "IsLoading", _reservationsActivityMonitor.IsLoading || IsConfirming);
                expander.AddAttribute(15, "DefaultDate", DefaultDate);
                expander.CloseComponent();

                expander.OpenComponent<ActivityStatusView>(16);
                expander.AddAttribute(17, "Monitor", _reservationsActivityMonitor);
                expander.AddAttribute(18, "Loaded", (RenderFragment)(loaded =>
                {
                    loaded.OpenElement(19, "div");
                    loaded.AddAttribute(20, "class", "d-flex flex-column w-100");
                    loaded.OpenComponent<Button>(21);
                    // Stays disabled until an event is picked, and again while the parent is
                    // confirming.
                    loaded.AddAttribute(22, "Disabled", !_canSubmit || IsConfirming);
                    loaded.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitReschedule));
                    loaded.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
                    {
                        // Label priority: confirming beats loading, which beats the plain
                        // Reschedule label.
                        if (IsConfirming)
                        {
                            content.AddContent(25, (string)_localizer["Rescheduling..."]);
                            return;
                        }
                        content.AddContent(26, (string)(_reservationsActivityMonitor.IsLoading ? _localizer["Loading"] : _localizer["Reschedule"]));
                    }));
                    loaded.CloseComponent();
                    loaded.CloseElement();
                }));
                expander.CloseComponent();

                expander.CloseElement();
                expander.CloseElement();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Wraps each attribute in a new selection in input order; an empty input gives an empty
        /// list.
        /// </summary>
        private List<AttributeSelection> GetAttributeSelections(IEnumerable<Evberel.Ecommerce.ViewModel.Shared.Models.EProduct.AttributeResponse> attrs)
        {
            List<AttributeSelection> attrSelections = new();

            foreach (Evberel.Ecommerce.ViewModel.Shared.Models.EProduct.AttributeResponse attr in attrs)
            {
                attrSelections.Add(new AttributeSelection(attr));
            }

            return attrSelections;
        }

        /// <summary>
        /// Runs the API call under the activity monitor so loading state shows while it is pending.
        /// On success the result replaces _events; on failure the errors are joined with commas
        /// into an error banner. Either way the method returns _events, so a failed search hands
        /// back the last good list rather than an empty one.
        /// </summary>
        private async Task<List<EProductEventResponse>> GetEProductEvents(EProductEventRequest request)
        {
            Response<List<EProductEventResponse>> response = await _reservationsActivityMonitor.RunTask(
                _eProductApi.GetProductEventsByCoreProductId(request)
            );

            if (response.Success)
            {
                _events = response.Result;
            }
            else
            {
                _bannerService.Open(new BannerRequest(
                    string.Join(",", response.Errors.Select(e => e)),
                    BannerVariant.Error,
                    3000
                ));
            }

            return _events;
        }

        /// <summary>
        /// Stores the selector's state; this enables the submit button through _canSubmit on the
        /// next render.
        /// </summary>
        private void OnEventSelected(EventSelection eventSelection, List<AttributeSelection> attributeSelections)
        {
            _attributeSelections = attributeSelections;
            _selectedEvent = eventSelection.Event;
        }

        /// <summary>
        /// Used as a click handler, so exceptions from the parent callback are not awaited by any
        /// caller. Every precondition is checked again because the button's Disabled state may be
        /// stale by the time the click is handled.
        /// </summary>
        private async void SubmitReschedule()
        {
            if (_selectedEvent is not null && _expandedReservationId is not null && RescheduleEnabled && IsConfirming == false)
            {
                await OnConfirmReschedule.InvokeAsync((_expandedReservationId.Value, _selectedEvent));
            }
        }

        private void SetExpanded(int reservationId)
        {
            // Looks the reservation up by id across all groups. AllowReschedule is checked here,
            // separately from the CanReschedule flag that decides whether the button is shown at
            // all.
            var reservation = GuestProduct.Reservations.FirstOrDefault(r => r.Id == reservationId);
            if (reservation is null || !reservation.AllowReschedule)
            {
                // A missing or disallowed reservation only gets the banner; the expanded row and
                // the selection stay as they were.
                _bannerService.Open(_localizer["Please contact Guest Services to reschedule this event."], BannerVariant.Error);
                return;
            }

            // Toggles the row. For example, with 7 expanded, clicking 7 collapses it to null,
            // while clicking 9 switches the expansion to 9.
            _expandedReservationId = _expandedReservationId == reservationId ? null : reservationId;
            // Clears the choice so an event picked for one reservation cannot be submitted for
            // another. Resetting the attributes makes the next selector seed from the new row.
            _selectedEvent = null;
            _attributeSelections = null;
        }


    }
}
