/*
 * Renders a list of order lines in two layouts: a table for wide screens and stacked cards for
 * narrow ones, by handing OrderTable a desktop column set and a per-line mobile template. Both
 * layouts read the same OrderLineInfo fields and share the helpers for totals, reservation times
 * and the reservation link, which is built from Locator and each line's LineId. Every element is
 * emitted directly through RenderTreeBuilder. AddText, AddIcon and AddRescheduleButton each take a
 * base sequence number and add fixed offsets to it, so callers leave gaps between the numbers they
 * pass. Text comes from the injected localizer and money text from the injected culture provider.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Shared
{
    public class OrderLineTable : ComponentBase
    {
        /// <summary>
        /// Attribute name with no value, added to each div this class opens and to the separator
        /// markup, so styles keyed on that attribute apply to them; the child Text, Icon and Button
        /// components do not receive it.
        /// </summary>
        private const string CssScope = "b-64dnc8augs";
        /// <summary>
        /// SVG path markup passed as the Markup parameter of the reschedule IconButton in both
        /// layouts.
        /// </summary>
        private const string RescheduleIconMarkup = "  <path fill=\"currentColor\" d=\"M19 3h-1V1h-2v2H8V1H6v2H5a2 2 0 0 0-2 2v14a2 2 0 0 0 2 2h5v-2H5V8h14v1h2V5a2 2 0 0 0-2-2Zm2.7 10.35-1 1-2.05-2 1-1c.2-.21.54-.22.77 0l1.28 1.28c.19.2.19.52 0 .72ZM12 18.94l6.07-6.06 2.05 2L14.06 21H12v-2.06Z\"/>";
        /// <summary>
        /// SVG path markup for the payment-plan Icon, shown beside PaymentPlanDescription in the
        /// product cell and the mobile card.
        /// </summary>
        private const string PaymentPlanIconMarkup = "<path fill=\"currentColor\" d=\"M12 2C6.486 2 2 6.486 2 12s4.486 10 10 10a9.954 9.954 0 0 0 3-.46v-2.13a7.946 7.946 0 0 1-3 .59c-4.411 0-8-3.589-8-8s3.589-8 8-8c3.35 0 6.22 2.072 7.41 5h2.13C20.261 4.947 16.468 2 12 2Zm-1 4v5.586l-3.707 3.707 1.414 1.414L13 12.414V6h-2Zm8.404 5v1.463c-.363.044-2.404.41-2.404 2.754 0 3.42 3.967 2.405 3.967 4.687 0 1.142-.773 1.17-.93 1.17-.143 0-1.084.072-1.084-1.676h-2.02c0 2.961 2.244 3.197 2.577 3.24V24h1.07v-1.361c.361-.043 2.406-.365 2.406-2.748 0-3.282-3.985-2.653-3.986-4.666 0-1.153.953-1.19 1.096-1.19.262 0 .884.222.884 1.627H23c0-2.689-2.175-3.109-2.518-3.172V11h-1.078Z\"/>";

        /// <summary>
        /// The rows to render; both the desktop columns and the mobile template walk it through
        /// OrderTable.
        /// </summary>
        [Parameter, EditorRequired] public IList<OrderLineInfo> Lines { get; set; }
        /// <summary>
        /// Order identifier, used only as the first path segment of the reservation-management
        /// link.
        /// </summary>
        [Parameter, EditorRequired] public string Locator { get; set; }
        [Parameter] public OrderGuestInfo Guest { get; set; }
        /// <summary>
        /// When true, the product and reservation headers get the wide class, the quantity header
        /// gets the medium class, and the desktop reservation cell drops its reschedule button.
        /// </summary>
        [Parameter] public bool GuestService { get; set; }

        /// <summary>
        /// Formats LineTotal and PaymentPlanAdminFee as currency text.
        /// </summary>
        [Inject] private ICultureProvider _cultureProvider { get; set; }
        [Inject] private IStringLocalizer<OrderLineTable> _localizer { get; set; }

        /// <summary>
        /// Passes OrderTable three parameters: the lines, a fragment that declares the desktop
        /// columns, and a template that renders one line as a card.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<OrderTable<OrderLineInfo>>(0);
            builder.AddAttribute(1, "Items", (IEnumerable<OrderLineInfo>)Lines);
            builder.AddAttribute(2, "DesktopContent", (RenderFragment)BuildDesktopColumns);
            builder.AddAttribute(115, "MobileTemplate", (RenderFragment<OrderLineInfo>)(line => card => BuildMobileLine(card, line)));
            builder.CloseComponent();
        }

        private void BuildDesktopColumns(RenderTreeBuilder builder)
        {
            // Gives "table-column-w-lg " when GuestService is set and a single space otherwise;
            // the same value goes to both the product and reservation headers.
            var wideHeaderClass = (GuestService ? "table-column-w-lg" : "") + " ";

            builder.OpenComponent<OrderTableColumn<OrderLineInfo>>(3);
            // Each For expression selects the column's field; only the product and amount columns
            // also supply their own header content.
            builder.AddAttribute(4, "For", (Expression<Func<OrderLineInfo, object>>)(g => g.ProductDescription));
            builder.AddAttribute(5, "HeaderClass", wideHeaderClass);
            builder.AddAttribute(6, "HeaderContent", (RenderFragment)(header => AddText(header, 7, _localizer["Product"].Value)));
            // The cell template is called once per line, and BuildProductCell writes that line's
            // cell into the cell builder.
            builder.AddAttribute(11, "CellContent", (RenderFragment<OrderLineInfo>)(line => cell => BuildProductCell(cell, line)));
            builder.CloseComponent();
            builder.AddMarkupContent(41, " ");

            builder.OpenComponent<OrderTableColumn<OrderLineInfo>>(42);
            // No HeaderContent is given here, so whatever header this column shows comes from
            // OrderTableColumn itself.
            builder.AddAttribute(43, "For", (Expression<Func<OrderLineInfo, object>>)(g => g.Reservations));
            builder.AddAttribute(44, "HeaderClass", wideHeaderClass);
            builder.AddAttribute(45, "CellContent", (RenderFragment<OrderLineInfo>)(line => cell => BuildReservationsCell(cell, line)));
            builder.CloseComponent();
            builder.AddMarkupContent(86, " ");

            // The quantity column passes only For and classes, with no header or cell content, so
            // OrderTableColumn handles how the value is displayed.
            builder.OpenComponent<OrderTableColumn<OrderLineInfo>>(87);
            builder.AddAttribute(88, "For", (Expression<Func<OrderLineInfo, object>>)(g => g.Quantity));
            // For example, GuestService true gives "text-center table-column-w-md", and false
            // gives "text-center table-column-w-sm".
            builder.AddAttribute(89, "HeaderClass", "text-center " + (GuestService ? "table-column-w-md" : "table-column-w-sm"));
            builder.AddAttribute(90, "CellClass", "text-center");
            builder.CloseComponent();
            builder.AddMarkupContent(91, " ");

            builder.OpenComponent<OrderTableColumn<OrderLineInfo>>(92);
            builder.AddAttribute(93, "For", (Expression<Func<OrderLineInfo, object>>)(g => g.LineTotal));
            builder.AddAttribute(94, "HeaderClass", "table-column-w-sm");
            builder.AddAttribute(95, "CellClass", "text-end");
            builder.AddAttribute(96, "HeaderContent", (RenderFragment)(header => AddText(header, 97, _localizer["Amount"].Value, cssClass: "text-end")));
            builder.AddAttribute(102, "CellContent", (RenderFragment<OrderLineInfo>)(line => cell => BuildAmountCell(cell, line)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Stacks the description, an optional "Valid From" date and an optional payment-plan row.
        /// </summary>
        private void BuildProductCell(RenderTreeBuilder builder, OrderLineInfo line)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-column");
            builder.AddAttribute(14, CssScope);
            AddText(builder, 15, line.ProductDescription);
            // The line's own FixedStartDate takes precedence; only when it is absent are the
            // product components checked.
            if (line.FixedStartDate.HasValue)
            {
                AddText(builder, 19, _localizer["Valid From: {0}", line.FixedStartDate.Value.ToShortDateString()].Value, Typography.Body2);
            }
            else if (line.ProductComponents?.Any(c => c.FixedStartDate.HasValue) == true)
            {
                // Takes the earliest component start date; the HasValue check below keeps the text
                // out if no date comes back.
                var startDate = line.ProductComponents.MinBy(c => c.FixedStartDate)?.FixedStartDate;
                if (startDate.HasValue)
                {
                    AddText(builder, 24, _localizer["Valid From: {0}", startDate.Value.ToShortDateString()].Value, Typography.Body2);
                }
            }
            if (line.HasPaymentPlan)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "d-flex gap-2 align-items-center");
                builder.AddAttribute(31, CssScope);
                AddIcon(builder, 32, 16, PaymentPlanIconMarkup);
                builder.AddMarkupContent(35, " ");
                AddText(builder, 36, line.PaymentPlanDescription, Typography.Body2);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Shows one block per reservation, or the localized "N/A" when the line has none.
        /// </summary>
        private void BuildReservationsCell(RenderTreeBuilder builder, OrderLineInfo line)
        {
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "d-flex gap-4 mb-2 align-items-center");
            builder.AddAttribute(48, CssScope);
            if (line.HasReservations)
            {
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "d-flex flex-column");
                builder.AddAttribute(51, CssScope);
                foreach (var reservation in line.Reservations)
                {
                    builder.OpenElement(52, "div");
                    builder.AddAttribute(53, "class", "d-flex flex-column");
                    builder.AddAttribute(54, CssScope);
                    // Tiered-price lines show only the event's short date, or nothing if it has no
                    // start time. Other lines show the event name followed by the "on {0}" start
                    // text.
                    if (line.IsTieredPriceProduct)
                    {
                        AddText(builder, 55, reservation.EventStartTime.HasValue ? reservation.EventStartTime.Value.ToShortDateString() : "", Typography.Body2);
                    }
                    else
                    {
                        AddText(builder, 60, reservation.EventName ?? "", Typography.Body2);
                        builder.AddMarkupContent(65, " ");
                        AddText(builder, 66, FormatReservationStart(reservation), Typography.Body2);
                    }
                    builder.CloseElement();
                    // Raw markup, so the scope attribute is added by string concatenation here
                    // rather than through AddAttribute.
                    builder.AddMarkupContent(71, "<hr class=\"reservation-seperator\" " + CssScope + ">");
                }
                builder.CloseElement();
                // The desktop reschedule button is hidden for guest service; the mobile card's
                // "Manage Reservation" button has no such check.
                if (!GuestService)
                {
                    builder.OpenElement(72, "div");
                    builder.AddAttribute(73, "class", "p-2 evberel-bg--primary evberel-text--secondary-contrast reschedule-button ");
                    builder.AddAttribute(74, "title", _localizer["Change"].Value);
                    builder.AddAttribute(75, CssScope);
                    AddRescheduleButton(builder, 76, 24, ReservationsHref(line));
                    builder.CloseElement();
                }
            }
            else
            {
                AddText(builder, 81, _localizer["N/A"].Value, Typography.Body2);
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Shows the line total, then the payment-plan admin fee beneath it when one applies.
        /// </summary>
        private void BuildAmountCell(RenderTreeBuilder builder, OrderLineInfo line)
        {
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "d-flex flex-column");
            builder.AddAttribute(105, CssScope);
            AddText(builder, 106, FormatLineTotal(line));
            // PaymentPlanAdminFee is nullable; a null fee makes the lifted comparison "> 0" false,
            // so the fee line is skipped and .Value is never read on null.
            if (line.HasPaymentPlan && line.PaymentPlanAdminFee > 0)
            {
                AddText(builder, 110, _cultureProvider.FormatCurrency(line.PaymentPlanAdminFee.Value), Typography.Body2);
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Card for one line: description with total, an optional payment-plan row with fee,
        /// quantity, then reservations and a button linking to their management page.
        /// </summary>
        private void BuildMobileLine(RenderTreeBuilder builder, OrderLineInfo line)
        {
            builder.OpenElement(116, "div");
            builder.AddAttribute(117, "class", "p-1 p-sm-0 d-flex flex-column gap-1 mb-2");
            builder.AddAttribute(118, CssScope);

            builder.OpenElement(119, "div");
            builder.AddAttribute(120, "class", "d-flex justify-content-between align-items-baseline");
            builder.AddAttribute(121, CssScope);
            AddText(builder, 122, line.ProductDescription);
            builder.AddMarkupContent(126, " ");
            AddText(builder, 127, FormatLineTotal(line), cssClass: "badge p-0");
            builder.CloseElement();

            if (line.HasPaymentPlan)
            {
                builder.OpenElement(132, "div");
                builder.AddAttribute(133, "class", "d-flex justify-content-between");
                builder.AddAttribute(134, CssScope);
                builder.OpenElement(135, "div");
                builder.AddAttribute(136, "class", "d-flex align-items-center gap-2");
                builder.AddAttribute(137, CssScope);
                AddIcon(builder, 138, 16, PaymentPlanIconMarkup);
                builder.AddMarkupContent(141, " ");
                AddText(builder, 142, line.PaymentPlanDescription, Typography.Caption);
                builder.CloseElement();
                // This check is nested inside the HasPaymentPlan block above, so it matches the
                // condition used in the desktop amount cell.
                if (line.PaymentPlanAdminFee > 0)
                {
                    AddText(builder, 147, _cultureProvider.FormatCurrency(line.PaymentPlanAdminFee.Value), Typography.Caption, "badge");
                }
                builder.CloseElement();
            }

            builder.OpenElement(153, "div");
            builder.AddAttribute(154, "class", "mb-2");
            builder.AddAttribute(155, CssScope);
            // disableMargin is false here, so DisableMargin is not set and Text keeps its default
            // margin, which separates the quantity from the reservations below.
            AddText(builder, 156, _localizer["QTY: {0}", line.Quantity].Value, Typography.Caption, disableMargin: false);
            builder.CloseElement();

            if (line.HasReservations)
            {
                builder.OpenElement(160, "div");
                builder.AddAttribute(161, "class", "d-flex flex-column gap-1");
                builder.AddAttribute(162, CssScope);
                AddText(builder, 163, _localizer["Reservations"].Value, Typography.Body2, disableMargin: false);
                foreach (var reservation in line.Reservations)
                {
                    builder.OpenElement(167, "div");
                    builder.AddAttribute(168, "class", "d-flex flex-column");
                    builder.AddAttribute(169, CssScope);
                    AddText(builder, 170, reservation.EventName ?? "", Typography.Caption);
                    builder.AddMarkupContent(175, " ");
                    AddText(builder, 176, FormatReservationStart(reservation), Typography.Caption);
                    builder.CloseElement();
                }
                builder.CloseElement();

                // Computed once so the outer Button and the inner icon button link to the same
                // address.
                var href = ReservationsHref(line);
                builder.OpenComponent<Button>(181);
                builder.AddAttribute(182, "Variant", Variant.Filled);
                builder.AddAttribute(183, "Size", ButtonSize.Medium);
                builder.AddAttribute(184, "CssClass", "my-1 evberel-bg--primary text-white w-100");
                builder.AddAttribute(185, "Href", href);
                // The button's content is the reschedule icon button followed by the localized
                // "Manage Reservation" label.
                builder.AddAttribute(186, "ChildContent", (RenderFragment)(content =>
                {
                    AddRescheduleButton(content, 187, 20, href);
                    content.AddMarkupContent(192, " ");
                    content.AddContent(193, _localizer["Manage Reservation"].Value);
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private string FormatLineTotal(OrderLineInfo line)
        {
            // A null LineTotal shows the localized "As per Agent" text instead of an amount, in
            // both the desktop amount cell and the mobile card.
            return line.LineTotal.HasValue ? _cultureProvider.FormatCurrency(line.LineTotal.Value) : _localizer["As per Agent"].Value;
        }

        private string FormatReservationStart(OrderReservationInfo reservation)
        {
            // Uses the "G" format, the culture's short date plus long time. A missing start time
            // passes an empty string, so only the localized "on " text remains.
            return _localizer["on {0}", reservation.EventStartTime.HasValue ? reservation.EventStartTime.Value.ToString("G") : ""].Value;
        }

        private string ReservationsHref(OrderLineInfo line)
        {
            // For example, Locator "ABC" and LineId 7 give
            // "/account/overview/orders/ABC/reservations/7".
            return string.Format("/account/overview/orders/{0}/reservations/{1}", Locator, line.LineId);
        }

        /// <summary>
        /// Uses sequence through sequence+5, so a caller passing 36 also uses 37 to 41, and the
        /// next call from the same builder starts at 41 or higher. A null cssClass or typography
        /// omits that attribute. disableMargin false omits DisableMargin rather than sending false.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, string content, Typography? typography = null, string cssClass = null, bool disableMargin = true)
        {
            builder.OpenComponent<Text>(sequence);
            if (cssClass != null)
            {
                builder.AddAttribute(sequence + 1, "Class", cssClass);
            }
            if (typography.HasValue)
            {
                builder.AddAttribute(sequence + 2, "Typography", typography.Value);
            }
            if (disableMargin)
            {
                builder.AddAttribute(sequence + 3, "DisableMargin", true);
            }
            // The content goes through a child fragment whose sequence number is sequence+5.
            builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(child => child.AddContent(sequence + 5, content)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence through sequence+2 to pass the size and path markup to Icon.
        /// </summary>
        private static void AddIcon(RenderTreeBuilder builder, int sequence, int size, string markup)
        {
            builder.OpenComponent<Icon>(sequence);
            builder.AddAttribute(sequence + 1, "Size", size);
            builder.AddAttribute(sequence + 2, "Markup", markup);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence through sequence+4. IconClass is always passed as an empty string, and the
        /// icon markup is always RescheduleIconMarkup.
        /// </summary>
        private static void AddRescheduleButton(RenderTreeBuilder builder, int sequence, int size, string href)
        {
            builder.OpenComponent<IconButton>(sequence);
            builder.AddAttribute(sequence + 1, "Size", size);
            builder.AddAttribute(sequence + 2, "IconClass", "");
            builder.AddAttribute(sequence + 3, "Href", href);
            builder.AddAttribute(sequence + 4, "Markup", RescheduleIconMarkup);
            builder.CloseComponent();
        }
    }
}
