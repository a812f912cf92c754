/*
 * Renders one order activity entry as a text-style Button whose child content is produced by
 * BuildContent. BuildRenderTree sets up the button and its link, and BuildContent lays out an
 * icon, a title line colored by success, a caption with timestamp and creator, and an optional
 * "New" badge. Both methods read the shared Activity parameter, which must be set before
 * rendering.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Components
{
    public class OrderActivity : ComponentBase
    {
        /// <summary>
        /// Added to each plain div, as Blazor CSS isolation does, so scoped styles match elements
        /// built in code.
        /// </summary>
        private const string ScopeAttribute = "b-nyeof9131x";

        [Parameter] public OrderActivityInfo Activity { get; set; }
        [Parameter] public bool IsFirstAction { get; set; } = false;
        [Inject] private IStringLocalizer<OrderActivity> _localizer { get; set; }

        private string _textColor => Activity.Success ? "evberel-text--success" : "evberel-text--error";
        private string _icon => OrderActionsHelper.GetActionIcon(Activity.ActionType);

        /// <summary>
        /// Subtracting DateTimeOffset values compares instants, so time zones do not matter. A
        /// future timestamp gives a negative span and counts as recent; 4m59s ago is true, exactly
        /// 5 minutes is false.
        /// </summary>
        private bool IsWithinFiveMinutes(DateTimeOffset time)
        {
            var timeSpan = DateTimeOffset.Now - time;
            return timeSpan.TotalMinutes < 5;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var hasLink = !string.IsNullOrEmpty(Activity.LinkedOrderReference);

            // Sequence numbers are fixed literals so the renderer can diff consistently; each must
            // stay unique and constant across renders.
            builder.OpenComponent<Button>(0);
            builder.AddAttribute(1, "ContentTypography", Typography.Body2);
            builder.AddAttribute(2, "DisableContentMargin", true);
            // Without a linked reference the set-unclick class is appended; with one, only a
            // trailing space is left.
            builder.AddAttribute(3, "CssClass", "p-0 m-0 bg-unset " + (hasLink ? "" : "set-unclick"));
            builder.AddAttribute(4, "Variant", Variant.Text);
            builder.AddAttribute(5, "href", hasLink ? $"/guestservices/orders/{Activity.LinkedOrderReference}" : "");
            // The method group is cast to RenderFragment so the button renders BuildContent as its
            // child.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildContent);
            builder.CloseComponent();
        }

        private void BuildContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "gap-2 d-flex align-items-start justify-content-between");
            builder.AddAttribute(9, ScopeAttribute);

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex align-items-start gap-1");
            builder.AddAttribute(12, ScopeAttribute);

            builder.OpenComponent<Icon>(13);
            builder.AddAttribute(14, "Markup", _icon);
            builder.CloseComponent();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "d-flex flex-column justify-items-center align-items-start text-start");
            builder.AddAttribute(18, ScopeAttribute);

            builder.OpenComponent<Text>(19);
            builder.AddAttribute(20, "DisableMargin", true);
            builder.AddAttribute(21, "Typography", Typography.Body2);
            builder.AddAttribute(22, "Class", "text-start " + _textColor);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(content =>
            {
                // ActionType is humanized to title case, then joined with the message.
                content.AddContent(24, Activity.ActionType.Humanize(LetterCasing.Title) + " - " + Activity.Message);
            }));
            builder.CloseComponent();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "d-flex align-items-center gap-2");
            builder.AddAttribute(28, ScopeAttribute);

            builder.OpenComponent<Text>(29);
            builder.AddAttribute(30, "DisableMargin", true);
            builder.AddAttribute(31, "Class", "evberel-text--disabled");
            builder.AddAttribute(32, "Typography", Typography.Caption);
            builder.AddAttribute(33, "ChildContent", (RenderFragment)(content =>
            {
                // "G" gives the short date and long time of the current culture.
                content.AddContent(34, Activity.TimeStamp.ToString("G"));
                content.AddContent(35, " - ");
                content.AddContent(36, Activity.CreatedBy);
            }));
            builder.CloseComponent();

            // Closes the caption row, the text column and the icon group in that order, leaving
            // the outer div open so the badge sits beside them.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The badge shows only on the first action when it is under five minutes old.
            if (IsFirstAction && IsWithinFiveMinutes(Activity.TimeStamp))
            {
                builder.OpenComponent<Badge>(37);
                builder.AddAttribute(38, "Variant", Badge.BadgeVariant.Info);
                builder.AddAttribute(39, "Text", (string)_localizer["New"]);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
    }
}
