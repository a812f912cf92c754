/*
 * Renders an order's lines as headed sections inside one wrapper div. Each guest that has lines
 * gets a block, followed by a Tickets block and an Extras block that appear only when those
 * collections have entries. Every block hands its lines, the order reference as Locator and the
 * GuestService flag to an OrderLineTable. Only guest blocks also pass the guest itself and show a
 * person icon beside the guest's label.
 */
using System.Collections.Generic;
using System.Linq;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared;

public class OrderProducts : ComponentBase
{
    /// <summary>
    /// Supplies the localized headings for the Tickets and Extras sections.
    /// </summary>
    [Inject] private IStringLocalizer<OrderProducts> _localizer { get; set; }

    /// <summary>
    /// EditorRequired only raises a design-time warning when the attribute is left out, so
    /// BuildRenderTree still checks for null itself.
    /// </summary>
    [Parameter, EditorRequired]
    public OrderInfo Order { get; set; }

    /// <summary>
    /// Not read here; it is forwarded unchanged to every OrderLineTable this component renders.
    /// </summary>
    [Parameter]
    public bool GuestService { get; set; }

    [Parameter]
    public EventCallback OnReservationClick { get; set; }

    /// <summary>
    /// Each literal sequence number marks one fixed position in the source, and Blazor's diffing
    /// matches nodes by it. The guest loop therefore reuses 2–22 on every pass, and new markup
    /// needs its own unique, ascending numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Order == null)
        {
            // Returning before the wrapper div is opened keeps Open and Close calls balanced and
            // renders nothing at all.
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mb-4 mb-md-2");

        if (Order.Guests.Any())
        {
            foreach (var guest in Order.Guests)
            {
                // A guest without lines is skipped entirely, so no heading or empty table appears
                // for it.
                if (!guest.Lines.Any())
                {
                    continue;
                }

                builder.OpenElement(2, "div");
                // Guests are compared by reference with the first entry of Order.Guests, so only
                // that first entry gets an empty class and every later guest gets the top margin.
                builder.AddAttribute(3, "class", guest != Order.Guests.First() ? "mt-3 mt-md-4" : "");

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "d-flex gap-1 align-items-center");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "mb-1");
                builder.OpenComponent<Icon>(8);
                builder.AddAttribute(9, "Markup", "<path fill=\"currentColor\" d=\"M12.5 12a4.25 4.25 0 1 0 0-8.5 4.25 4.25 0 0 0 0 8.5Zm-7 8.5a7 7 0 1 1 14 0h-14Z\"/>");
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(10, "\r\n                        ");
                builder.OpenComponent<Text>(11);
                builder.AddAttribute(12, "Typography", Typography.H5);
                builder.AddAttribute(13, "DisableMargin", true);
                // The lambda captures the per-iteration guest variable, so each heading shows its
                // own guest's label even though the fragment runs later.
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(15, guest.Label)));
                builder.CloseComponent();
                builder.CloseElement();

                builder.AddMarkupContent(16, "\r\n                    ");
                builder.OpenElement(17, "div");
                builder.OpenComponent<OrderLineTable>(18);
                // Only guest blocks receive a Guest. The Tickets and Extras tables get lines and
                // Locator alone.
                builder.AddAttribute(19, "Guest", guest);
                builder.AddAttribute(20, "Lines", (IList<OrderLineInfo>)guest.Lines);
                builder.AddAttribute(21, "GuestService", GuestService);
                builder.AddAttribute(22, "Locator", Order.OrderReference);
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
            }
        }

        // Ticket lines are not tied to a guest. They are listed after all guest blocks, under a
        // localized heading.
        if (Order.TicketLines.Any())
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "mt-3 mt-md-5");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "d-flex align-items-center");
            builder.OpenComponent<Text>(27);
            builder.AddAttribute(28, "Typography", Typography.H5);
            builder.AddAttribute(29, "DisableMargin", true);
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(content => content.AddContent(31, _localizer["Tickets"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(32, "\r\n                ");
            builder.OpenElement(33, "div");
            builder.OpenComponent<OrderLineTable>(34);
            builder.AddAttribute(35, "Locator", Order.OrderReference);
            builder.AddAttribute(36, "Lines", (IList<OrderLineInfo>)Order.TicketLines);
            builder.AddAttribute(37, "GuestService", GuestService);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Mirrors the Tickets block with its own sequence numbers 38–52, so both sections can
        // appear together without their positions colliding.
        if (Order.ExtraLines.Any())
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "mt-3 mt-md-5");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "d-flex align-items-center");
            builder.OpenComponent<Text>(42);
            builder.AddAttribute(43, "Typography", Typography.H5);
            builder.AddAttribute(44, "DisableMargin", true);
            builder.AddAttribute(45, "ChildContent", (RenderFragment)(content => content.AddContent(46, _localizer["Extras"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(47, "\r\n                ");
            builder.OpenElement(48, "div");
            builder.OpenComponent<OrderLineTable>(49);
            builder.AddAttribute(50, "Locator", Order.OrderReference);
            builder.AddAttribute(51, "Lines", (IList<OrderLineInfo>)Order.ExtraLines);
            builder.AddAttribute(52, "GuestService", GuestService);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the wrapper opened at sequence 0. That wrapper is emitted for any non-null Order,
        // so an order with no lines still renders one empty div.
        builder.CloseElement();
    }
}
