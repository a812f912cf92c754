/*
 * Renders a list of reservations: a header with a localized "Reservations" title and an optional
 * edit button, followed by one read-only EventProductSelectionCard in Summary mode for each value
 * in EventSelections. Dictionary keys are never used; cards appear in the dictionary's enumeration
 * order. The edit button only forwards its click to OnEditButtonClicked, leaving any editing
 * behavior to the parent.
 */
using System.Collections.Generic;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components
{
    public class EventSelectionSummary : ComponentBase
    {
        private const string CssScope = "b-ktv0jz0woj";

        private const string EditIconMarkup =
            @"<path fill=""currentColor"" d=""m14.06 9 .94.94L5.92 19H5v-.92L14.06 9Zm3.6-6c-.25 0-.51.1-.7.29l-1.83 1.83 3.75 3.75 1.83-1.83c.39-.39.39-1.04 0-1.41l-2.34-2.34c-.2-.2-.45-.29-.71-.29Zm-3.6 3.19L3 17.25V21h3.75L17.81 9.94l-3.75-3.75Z""/>";

        [Parameter, EditorRequired]
        public Dictionary<int, EventSelection> EventSelections { get; set; }

        [Parameter]
        public bool ShowEditButton { get; set; } = false;

        [Parameter]
        public EventCallback OnEditButtonClicked { get; set; }

        [Inject]
        private IStringLocalizer<EventSelectionSummary> _localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null dictionary renders nothing at all, header included. An empty one still
            // renders the header and, when ShowEditButton is set, the edit button.
            if (EventSelections == null)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "event-selection-summary");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "event-selection-summary-header");
            builder.AddAttribute(5, CssScope);
            builder.OpenComponent<Text>(6);
            builder.AddAttribute(7, "DisableMargin", true);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
                content.AddContent(9, (string)_localizer["Reservations"])));
            builder.CloseComponent();
            builder.AddMarkupContent(10, "\r\n");
            // The edit button renders only when ShowEditButton is set.
            if (ShowEditButton)
            {
                builder.OpenComponent<IconButton>(11);
                builder.AddAttribute(12, "Markup", EditIconMarkup);
                // The click is forwarded with no arguments; the mouse event data is discarded.
                builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditButtonClicked.InvokeAsync()));
                builder.CloseComponent();
            }
            builder.CloseElement();

            // Every card reuses the same sequence numbers, so between renders cards are matched by
            // position in the enumeration, not by key.
            foreach (var (_, selection) in EventSelections)
            {
                builder.OpenComponent<EventProductSelectionCard>(14);
                // Only Event and Summary mode are passed, so Selected, SlotOccupied and the
                // callback keep their defaults and the card shows no selection state.
                builder.AddAttribute(15, nameof(EventProductSelectionCard.Event), selection.Event);
                builder.AddAttribute(16, nameof(EventProductSelectionCard.Mode), EventSelectorMode.Summary);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
    }
}
