/*
 * Renders one event as a card, either as a clickable selection button in Selector mode or as a
 * read-only block in any other mode, with its description, date, time range and an availability
 * message. OnParametersSet turns the current parameters into CSS class names and the message, and
 * BuildRenderTree then reads those fields, so the two must run in that order for each set of
 * parameters. A click travels from the button to EventClicked and on to OnEventSelected, but only
 * when the card is not already selected, not disabled and its slot is not occupied. The disabled
 * state comes from the event's time window, Reservable flag and remaining capacity.
 */
using System;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components
{
    public class EventProductSelectionCard : ComponentBase
    {
        /// <summary>
        /// Value-less attribute added to each element so the component's scoped CSS selectors match
        /// it.
        /// </summary>
        private const string CssScope = "b-7y7ix6pg3q";

        private const string CalendarIconMarkup =
            @"<path stroke=""currentColor"" stroke-linecap=""round"" stroke-linejoin=""round"" stroke-width=""1.5"" d=""M2.79 6.746a1.5 1.5 0 0 1 1.5-1.5h15.42a1.5 1.5 0 0 1 1.5 1.5v12.963a1.5 1.5 0 0 1-1.5 1.5H4.29a1.5 1.5 0 0 1-1.5-1.5V6.746Z"" clip-rule=""evenodd""/>
  <path stroke=""currentColor"" stroke-linecap=""round"" stroke-linejoin=""round"" stroke-width=""1.5"" d=""M2.79 10.158h18.42M7.702 7.088V2.79m8.596 4.298V2.79M6.781 13.227a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614M12 13.227a.307.307 0 1 0 0 .615.307.307 0 0 0 0-.615m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m5.219-4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614""/>";

        private const string ClockIconMarkup =
            @"<circle cx=""12"" cy=""12.25"" r=""9.25"" stroke=""currentColor"" stroke-width=""1.5""/>
  <path stroke=""currentColor"" stroke-linecap=""round"" stroke-width=""1.5"" d=""M12 7.25v5m4.33 2.5L12 12.25""/>";

        [Parameter, EditorRequired]
        public EProductEventResponse Event { get; set; }

        [Parameter]
        public EventSelectorMode Mode { get; set; }

        [Parameter]
        public bool Selected{ get; set; }

        /// <summary>
        /// Item1 says whether the event's slot is already occupied; Item2 gives the state that
        /// decides the styling and is shown as the message.
        /// </summary>
        [Parameter]
        public (bool, EventSelectorStates) SlotOccupied { get; set; }

        [Parameter]
        public bool AllowInProgressEventBooking { get; set; }

        [Parameter]
        public EventCallback<EProductEventResponse> OnEventSelected { get; set; }

        [Inject]
        private IStringLocalizer<EventProductSelectionCard> _localizer { get; set; }

        /// <summary>
        /// A null Event is always disabled. An in-progress event is disabled unless
        /// AllowInProgressEventBooking is set. Otherwise a reservable event is enabled, and a
        /// non-reservable one is disabled only when RemainingCapacity is zero or below. A null
        /// capacity compares false, so that card stays enabled. Example: not in progress,
        /// Reservable false, capacity 0 gives disabled.
        /// </summary>
        private bool _disabled
        {
            get => Event == null ? true : !_eventInProgress || AllowInProgressEventBooking ? (Event.Reservable ? false : Event.RemainingCapacity <= 0) : true;
        }

        /// <summary>
        /// True only when both times are set and local now falls in [StartTime, EndTime); an event
        /// ending exactly now counts as finished.
        /// </summary>
        private bool _eventInProgress =>
            Event?.StartTime != null && Event?.EndTime != null && (Event?.StartTime <= DateTime.Now) && (Event?.EndTime > DateTime.Now);

        private DateTime _endTime { get; set; }

        /// <summary>
        /// The selected icon draws the same outline path and adds a second path on top.
        /// </summary>
        private string _selectionIcon
        {
            get =>
            !Selected ?
            @"<path fill=""currentColor"" d=""M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z""/>" :
            @"<path fill=""currentColor"" d=""M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z""/>
  <path fill=""currentColor"" d=""M10.929 15 7 11.641l1.108-.954 2.82 2.412L16.893 8 18 8.954""/>";
        }
        /// <summary>
        /// These class names and the message are recomputed by OnParametersSet and read by
        /// BuildRenderTree.
        /// </summary>
        private string _cardStateClass { get; set; }

        private string _informationText { get; set; }

        private string _remainingText { get; set; }

        private string _selectionIconStyle { get; set; }

        private string _eventMessage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null Event renders nothing in either mode.
            if (Event == null)
                return;

            // Sequence numbers are fixed literals so the renderer can match frames between
            // renders; each branch and each helper uses its own range.
            if (Mode == EventSelectorMode.Selector)
            {
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "disabled", _disabled);
                builder.AddAttribute(2, "class", "event-card " + _cardStateClass);
                // Every click goes to EventClicked, which applies its own checks as well as the
                // disabled attribute.
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventClicked));
                builder.AddAttribute(4, CssScope);

                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "event-description " + _informationText);
                builder.AddAttribute(7, CssScope);

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", _selectionIconStyle);
                builder.AddAttribute(10, CssScope);
                builder.OpenComponent<Icon>(11);
                builder.AddAttribute(12, "Markup", _selectionIcon);
                builder.CloseComponent();
                builder.CloseElement();

                builder.AddMarkupContent(13, "\r\n");

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "d-flex justify-content-start");
                builder.AddAttribute(16, CssScope);
                RenderDescription(builder);
                builder.CloseElement();

                builder.CloseElement();

                builder.AddMarkupContent(17, "\r\n");
                RenderDateTime(builder);

                // The availability block is left out when GetAvailabilityMessage returned null or
                // empty.
                if (!string.IsNullOrEmpty(_eventMessage))
                {
                    builder.OpenElement(18, "div");
                    builder.AddAttribute(19, "class", "event-availability");
                    builder.AddAttribute(20, CssScope);
                    builder.OpenComponent<Text>(21);
                    builder.AddAttribute(22, "Class", _informationText);
                    builder.AddAttribute(23, "DisableMargin", true);
                    builder.AddAttribute(24, "ChildContent", (RenderFragment)(content => content.AddContent(25, _eventMessage)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else
            {
                // Summary mode gets no click handler, state classes, selection icon or
                // availability message.
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "event-card");
                builder.AddAttribute(32, CssScope);

                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "event-description");
                builder.AddAttribute(35, CssScope);
                RenderDescription(builder);
                builder.CloseElement();

                builder.AddMarkupContent(36, "\r\n");
                RenderDateTime(builder);

                builder.CloseElement();
            }
        }

        private void RenderDescription(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Text>(100);
            builder.AddAttribute(101, "DisableMargin", true);
            builder.AddAttribute(102, "class", "fw-bold text-start");
            builder.AddAttribute(103, "ChildContent", (RenderFragment)(content => content.AddContent(104, Event.Description)));
            builder.CloseComponent();
        }

        private void RenderDateTime(RenderTreeBuilder builder)
        {
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "event-date-time");
            builder.AddAttribute(202, CssScope);

            builder.OpenElement(203, "div");
            builder.AddAttribute(204, "class", _informationText);
            builder.AddAttribute(205, CssScope);
            builder.OpenComponent<Icon>(206);
            builder.AddAttribute(207, "Markup", CalendarIconMarkup);
            builder.CloseComponent();
            builder.AddMarkupContent(208, "\r\n");
            builder.OpenComponent<Text>(209);
            builder.AddAttribute(210, "DisableMargin", true);
            builder.AddAttribute(211, "Typography", Typography.Caption);
            builder.AddAttribute(212, "ChildContent", (RenderFragment)(content =>
                content.AddContent(213, Event.StartTime?.ToShortDateString())));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(214, "\r\n");

            builder.OpenElement(215, "div");
            builder.AddAttribute(216, "class", _informationText);
            builder.AddAttribute(217, CssScope);
            builder.OpenComponent<Icon>(218);
            builder.AddAttribute(219, "Markup", ClockIconMarkup);
            builder.CloseComponent();
            builder.AddMarkupContent(220, "\r\n");
            builder.OpenComponent<Text>(221);
            builder.AddAttribute(222, "DisableMargin", true);
            builder.AddAttribute(223, "Typography", Typography.Caption);
            builder.AddAttribute(224, "ChildContent", (RenderFragment)(content =>
            {
                // "hh" is the 12-hour clock and only the end time carries the AM/PM designator, so
                // 14:30 to 16:00 shows "02:30 - 04:00 PM"; a null time renders as empty text.
                content.AddContent(225, Event.StartTime?.ToString("hh:mm"));
                content.AddContent(226, " - ");
                content.AddContent(227, Event.EndTime?.ToString("hh:mm tt"));
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // Runs on every parameter change, so styles and message follow the latest Selected and
            // SlotOccupied values.
            SetStyles();
            _eventMessage = GetAvailabilityMessage();
            base.OnParametersSet();
        }

        private void EventClicked()
        {
            // A card that is already selected ignores clicks, so clicking it again does not
            // deselect it.
            if (Selected)
                return;

            if (!_disabled && !SlotOccupied.Item1)
                OnEventSelected.InvokeAsync(Event);
        }

        /// <summary>
        /// Checks run in priority order and the first match wins. An occupied slot shows the enum
        /// name of Item2 unlocalized. Reservable with capacity 0 or a negative number, and
        /// non-reservable with null capacity, match nothing and return null, so no message is
        /// shown.
        /// </summary>
        private string GetAvailabilityMessage()
        {
            if(Event != null)
            {
                if(Event.NotReservableRestrictionInPlace)
                    return _localizer["Not Available"];

                if(SlotOccupied.Item1)
                {
                    return SlotOccupied.Item2.ToString();
                }

                if (_eventInProgress && !AllowInProgressEventBooking)
                    return _localizer["In Progress"];

                if (Event.RemainingCapacity == 0 && !Event.Reservable)
                    return _localizer["Sold Out"];

                if(Event.RemainingCapacity == null && Event.Reservable)
                    return _localizer["Available"];

                // The count fills the {0} placeholder: with a capacity of 3 and no translation,
                // the text is "3 Available".
                if(Event.RemainingCapacity > 0)
                    return _localizer["{0} Available", Event.RemainingCapacity];
            }

            return null;
        }

        public void SetStyles()
        {
            // Event slot is occupied
            if(SlotOccupied.Item1)
            {
                _remainingText = "evberel-text--primary-contrast";
                _selectionIconStyle = "evberel-text--primary-contrast";

                // States other than Clash and Selected leave _cardStateClass unchanged. The
                // Selected case also leaves _informationText as it was, so those keep their values
                // from the previous call.
                switch(SlotOccupied.Item2)
                {
                    case EventSelectorStates.Clash:
                        _cardStateClass = "clashed";
                        _remainingText = "evberel-text--disabled";
                        _selectionIconStyle = "evberel-text--disabled";
                        _informationText = "evberel-text--disabled";
                        break;
                    case EventSelectorStates.Selected:
                        _cardStateClass = "occupied selected";
                        break;   
                }

                // Returning here skips the Selected check below, so occupied-slot styling takes
                // precedence over user selection.
                return;
            }

            // Event slot is yet to be occupied
            // Is this event selected by the user
            if (Selected)
            {
                _cardStateClass = "evberel-bg--primary event-card--selected";
                _informationText = "evberel-text--primary-contrast";
                _remainingText = "evberel-text--primary-contrast";
                _selectionIconStyle = "evberel-text--primary-contrast";
            }
            else
            {
                // Clearing _informationText drops any disabled or contrast text color left over
                // from an earlier state.
                _cardStateClass = "bg-white";
                _remainingText = "evberel-text--disabled";
                _selectionIconStyle = "unselected-icon";
                _informationText = "";
            }
        }
    }
}
