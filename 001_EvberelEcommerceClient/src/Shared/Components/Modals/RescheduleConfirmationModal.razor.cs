/*
 * Shows a confirmation dialog for moving a reservation to SelectedEvent: a title, the current
 * reservation's event name, date and time, a "to" divider, then the selected event's description,
 * date and time. When CurrentReservation.ReservationUpdated is true, the earlier event is shown
 * struck through above the updated one. The two action buttons end the dialog through the cascaded
 * ModalInstance, closing with true on confirm or cancelling. Title falls back to a localized
 * question in OnInitializedAsync.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals
{
    public class RescheduleConfirmationModal : ComponentBase
    {
        /// <summary>
        /// Supplied by the hosting modal; both action buttons dereference it without a null check.
        /// </summary>
        [CascadingParameter] public ModalInstance? Instance { get; set; }

        /// <summary>
        /// Used as written for the confirm button label. Unlike the title, it is not passed through
        /// the localizer, and neither is the literal "Cancel" label.
        /// </summary>
        [Parameter]
        public string ActionText { get; set; } = "Confirm";

        [Parameter]
        public string? Title { get; set; }

        /// <summary>
        /// Must be non-null with EventStartTime set. When ReservationUpdated is true,
        /// UpdatedEventStartTime must also be set, or rendering throws on .Value.
        /// </summary>
        [Parameter]
        public OrderReservationInfo? CurrentReservation { get; set; }

        /// <summary>
        /// Must be non-null; a missing StartTime renders empty date and time texts instead of
        /// throwing.
        /// </summary>
        [Parameter]
        public EProductEventResponse? SelectedEvent { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per call site, including those inside the ChildContent
        /// lambdas, and must stay unique and unchanged for render diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-center");
            builder.OpenComponent<Text>(2);
            builder.AddAttribute(3, "Typography", Typography.H5);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, Title)));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\n<br>");

            // The updated branch shows the original name, date and time muted and struck through,
            // followed by the updated name, date and time. The else branch shows only the current
            // name, date and time.
            if (CurrentReservation!.ReservationUpdated)
            {
                builder.OpenComponent<Text>(7);
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, _localizer["Your reservation has been updated"].Value)));
                builder.CloseComponent();
                builder.AddMarkupContent(10, "\n");
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "text-muted text-decoration-line-through");
                builder.OpenComponent<Text>(13);
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(15, CurrentReservation.EventName)));
                builder.CloseComponent();
                builder.CloseElement();
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "d-flex gap-4 justify-content-center");
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "text-muted text-decoration-line-through");
                builder.OpenComponent<Text>(20);
                builder.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(22, CurrentReservation.EventStartTime!.Value.ToShortDateString())));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(23, "\n");
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "text-muted text-decoration-line-through");
                builder.OpenComponent<Text>(26);
                // "h:mm tt" gives a 12-hour time without a leading zero, so 14:05 becomes "2:05
                // PM" where the current culture's PM designator is "PM"; the date uses the
                // culture's short date pattern.
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(content => content.AddContent(28, CurrentReservation.EventStartTime!.Value.ToString("h:mm tt"))));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(29, "\n");
                builder.OpenComponent<Text>(30);
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(content => content.AddContent(32, CurrentReservation.UpdatedEventName)));
                builder.CloseComponent();
                builder.AddMarkupContent(33, "\n");
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "d-flex gap-4 justify-content-center");
                builder.OpenComponent<Text>(36);
                builder.AddAttribute(37, "ChildContent", (RenderFragment)(content => content.AddContent(38, CurrentReservation.UpdatedEventStartTime!.Value.ToShortDateString())));
                builder.CloseComponent();
                builder.AddMarkupContent(39, "\n");
                builder.OpenComponent<Text>(40);
                builder.AddAttribute(41, "ChildContent", (RenderFragment)(content => content.AddContent(42, CurrentReservation.UpdatedEventStartTime!.Value.ToString("h:mm tt"))));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<Text>(43);
                builder.AddAttribute(44, "ChildContent", (RenderFragment)(content => content.AddContent(45, CurrentReservation.EventName)));
                builder.CloseComponent();
                builder.AddMarkupContent(46, "\n");
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "d-flex gap-4 justify-content-center");
                builder.OpenComponent<Text>(49);
                builder.AddAttribute(50, "ChildContent", (RenderFragment)(content => content.AddContent(51, CurrentReservation.EventStartTime!.Value.ToShortDateString())));
                builder.CloseComponent();
                builder.AddMarkupContent(52, "\n");
                builder.OpenComponent<Text>(53);
                builder.AddAttribute(54, "ChildContent", (RenderFragment)(content => content.AddContent(55, CurrentReservation.EventStartTime!.Value.ToString("h:mm tt"))));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "mb-3");
            builder.OpenComponent<Divider>(58);
            builder.AddAttribute(59, "CenterText", _localizer["to"].Value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(60, "\n");
            builder.OpenComponent<Text>(61);
            builder.AddAttribute(62, "ChildContent", (RenderFragment)(content => content.AddContent(63, SelectedEvent!.Description)));
            builder.CloseComponent();
            builder.AddMarkupContent(64, "\n");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "d-flex gap-4 justify-content-center");
            builder.OpenComponent<Text>(67);
            // Both the date and the time fall back to an empty string when the selected event has
            // no start time.
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(content => content.AddContent(69, SelectedEvent!.StartTime.HasValue ? SelectedEvent.StartTime.Value.ToShortDateString() : "")));
            builder.CloseComponent();
            builder.AddMarkupContent(70, "\n");
            builder.OpenComponent<Text>(71);
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(content => content.AddContent(73, SelectedEvent!.StartTime.HasValue ? SelectedEvent.StartTime.Value.ToString("h:mm tt") : "")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(74, "\n\n");

            builder.OpenComponent<ModalActions>(75);
            builder.AddAttribute(76, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(77);
                // Close(true) returns true as the dialog result, which lets the caller tell
                // confirm apart from Cancel.
                actions.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Instance!.Close(true)));
                actions.AddAttribute(79, "ChildContent", (RenderFragment)(content => content.AddContent(80, ActionText)));
                actions.CloseComponent();
                actions.AddMarkupContent(81, "\n");
                actions.OpenComponent<Button>(82);
                // Instance!.Cancel is bound to a delegate when the ModalActions child content
                // renders, so a missing Instance fails there rather than on click.
                actions.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance!.Cancel));
                actions.AddAttribute(84, "Variant", Variant.Secondary);
                actions.AddAttribute(85, "ChildContent", (RenderFragment)(content => content.AddContent(86, "Cancel")));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Applies the default only when the caller left Title null. OnInitializedAsync runs
            // once, so a Title reset to null by a later parameter update stays null. The
            // LocalizedString is converted to its string value on assignment.
            Title = Title ?? _localizer!["Are you sure you want to reschedule your reservation?"];
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Used throughout BuildRenderTree and in OnInitializedAsync without null checks, so it
        /// must be registered for injection.
        /// </summary>
        [Inject]
        IStringLocalizer<RescheduleConfirmationModal> _localizer { get; set; }
    }
}
