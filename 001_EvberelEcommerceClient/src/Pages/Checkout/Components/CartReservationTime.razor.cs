/*
 * Renders a compact summary block for one cart reservation by building the Blazor render tree by
 * hand. The block holds an optional product name line, a title line, a date row, an optional
 * time-range row and one row per answer. IsTieredPriceProduct switches between two layouts: when
 * it is set, SubVariantName replaces EventName as the title and the time row is dropped. All
 * content comes from parameters set by the parent, and the component keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class CartReservationTime : ComponentBase
    {
        private const string CalendarIconMarkup = "<path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 6.746a1.5 1.5 0 0 1 1.5-1.5h15.42a1.5 1.5 0 0 1 1.5 1.5v12.963a1.5 1.5 0 0 1-1.5 1.5H4.29a1.5 1.5 0 0 1-1.5-1.5V6.746Z\" clip-rule=\"evenodd\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 10.158h18.42M7.702 7.088V2.79m8.596 4.298V2.79M6.781 13.227a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614M12 13.227a.307.307 0 1 0 0 .615.307.307 0 0 0 0-.615m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m5.219-4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614\"/>";

        private const string ClockIconMarkup = "<circle cx=\"12\" cy=\"12.25\" r=\"9.25\" stroke=\"currentColor\" stroke-width=\"1.5\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-width=\"1.5\" d=\"M12 7.25v5m4.33 2.5L12 12.25\"/>";

        [Parameter]
        public DateTime StartTime { get; set; }
        [Parameter]
        public DateTime EndTime { get; set; }
        [Parameter]
        public string PickupLocation { get; set; }
        [Parameter]
        public string EventName { get; set; }
        [Parameter]
        public string SubVariantName { get; set; }
        [Parameter]
        public string ComponentProductName { get; set; }
        [Parameter]
        public bool IsTieredPriceProduct { get; set; }
        /// <summary>
        /// Defaults to an empty list, so a parent that omits it gets no answer rows; a parent can
        /// still pass null explicitly, which the render method checks for.
        /// </summary>
        [Parameter]
        public List<string> Answers { get; set; } = new List<string>();

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders;
        /// they must stay constant rather than computed, and rows emitted in the answer loop reuse
        /// the same numbers on each iteration.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-1 mb-2 ps-3");

            // The product name line appears only for a non-empty name; null and empty both skip
            // it.
            if (!string.IsNullOrEmpty(ComponentProductName))
            {
                builder.OpenElement(2, "div");
                builder.OpenComponent<Text>(3);
                builder.AddAttribute(4, "Typography", Typography.Body2);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, ComponentProductName)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // At most one title line appears: EventName for non-tiered products, SubVariantName
            // for tiered ones. The else branch also requires the tiered flag, so a non-tiered
            // product with no EventName never falls back to SubVariantName and shows no title.
            if (!string.IsNullOrEmpty(EventName) && !IsTieredPriceProduct)
            {
                builder.OpenElement(7, "div");
                builder.OpenComponent<Text>(8);
                builder.AddAttribute(9, "Typography", Typography.Body2);
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, EventName)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (!string.IsNullOrEmpty(SubVariantName) && IsTieredPriceProduct)
            {
                builder.OpenElement(12, "div");
                builder.OpenComponent<Text>(13);
                builder.AddAttribute(14, "Typography", Typography.Body2);
                builder.AddAttribute(15, "ChildContent", (RenderFragment)(content => content.AddContent(16, SubVariantName)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "d-flex gap-2 align-items-center");
            builder.OpenComponent<Icon>(19);
            builder.AddAttribute(20, "Markup", CalendarIconMarkup);
            builder.CloseComponent();
            builder.AddMarkupContent(21, "\r\n        ");
            builder.OpenComponent<Text>(22);
            builder.AddAttribute(23, "DisableMargin", true);
            builder.AddAttribute(24, "Typography", Typography.Body2);
            // ToShortDateString follows the current culture's short date pattern, so the same
            // StartTime can read differently per user; only the date part is shown here.
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(content => content.AddContent(26, StartTime.ToShortDateString())));
            builder.CloseComponent();
            builder.CloseElement();

            // Tiered-price products show no time range, only the date row above.
            if (!IsTieredPriceProduct)
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "d-flex gap-2 align-items-center");
                builder.OpenComponent<Icon>(29);
                builder.AddAttribute(30, "Markup", ClockIconMarkup);
                builder.CloseComponent();
                builder.AddMarkupContent(31, "\r\n            ");
                builder.OpenComponent<Text>(32);
                builder.AddAttribute(33, "DisableMargin", true);
                builder.AddAttribute(34, "Typography", Typography.Body2);
                builder.AddAttribute(35, "ChildContent", (RenderFragment)(content =>
                {
                    // "h:mm tt" gives a 12-hour clock with the culture's AM/PM designator; for
                    // example, 14:05 to 16:30 renders as "2:05 PM - 4:30 PM" under en-US.
                    // EndTime's date is not shown, so a range that crosses midnight displays only
                    // the two times.
                    content.AddContent(36, StartTime.ToString("h:mm tt"));
                    content.AddContent(37, " - ");
                    content.AddContent(38, EndTime.ToString("h:mm tt"));
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Null and empty lists both render nothing; otherwise each answer gets its own row in
            // list order, and duplicates are shown as separate rows.
            if (Answers != null && Answers.Any())
            {
                foreach (var answer in Answers)
                {
                    builder.OpenElement(39, "div");
                    builder.AddAttribute(40, "class", "d-flex gap-2 align-items-center");
                    builder.OpenComponent<Icon>(41);
                    builder.AddAttribute(42, "Markup", "");
                    builder.CloseComponent();
                    builder.AddMarkupContent(43, "\r\n                ");
                    builder.OpenComponent<Text>(44);
                    builder.AddAttribute(45, "DisableMargin", true);
                    builder.AddAttribute(46, "Typography", Typography.Body2);
                    // The lambda captures the foreach variable, which is fresh on each iteration
                    // in C#, so every row renders its own answer rather than the last one.
                    builder.AddAttribute(47, "ChildContent", (RenderFragment)(content => content.AddContent(48, answer)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
        }
    }
}
