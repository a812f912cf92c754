/*
 * Renders one basket line as a table row, followed by optional error and warning rows, from a
 * BasketLineInfo and three flags that place it in a group. A parent line (IsParent) gets a close
 * button, a bold name and its quantity as plain text. A standalone line (neither flag) gets a
 * dropdown with a remove action, a bold name and a BasketQuantitySelector. A child line (HasParent
 * only) gets an empty first cell, an indented name and no quantity. This component handles neither
 * removal nor quantity edits itself and only forwards them to the parent through RemoveLine and
 * QuantityChanged.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq;
using System.Threading.Tasks;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class BasketLine : ComponentBase
{
    [Inject] private IStringLocalizer<BasketLine> _localizer { get; set; }
    [Inject] private ICultureProvider _cultureProvider { get; set; }

    [Parameter] public BasketLineInfo Line { get; set; }
    [Parameter] public bool IsParent { get; set; }
    [Parameter] public bool HasParent { get; set; }
    [Parameter] public bool IsLastInGroup { get; set; }
    [Parameter] public EventCallback<string> RemoveLine { get; set; }
    [Parameter] public EventCallback<int> QuantityChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null Line renders nothing at all, not even an empty row.
        if (Line == null)
        {
            return;
        }

        builder.OpenElement(0, "tr");

        // The remove control in the first cell depends on the group flags, and a child line leaves
        // this cell empty, so only its group's parent offers removal.
        builder.OpenElement(1, "td");
        if (IsParent)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex align-items-center");
            builder.OpenElement(4, "button");
            builder.AddAttribute(5, "type", "button");
            builder.AddAttribute(6, "class", "btn btn-sm btn-close my-auto me-3");
            // The lambda reads Line when the button is clicked rather than at render time, so the
            // id sent belongs to whatever Line the parameter holds at that moment.
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleRemoveLine(Line.LineId)));
            builder.CloseElement();
            builder.CloseElement();
        }
        if (!HasParent && !IsParent)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex align-items-center");
            // The toggle button is static markup, and its data-bs-toggle attribute opens the ul
            // menu built just after it.
            builder.AddMarkupContent(10, "<button class=\"btn btn-sm btn-outline-primary me-2\" type=\"button\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\" aria-label=\"Expand Guest Options\"><i class=\"bi bi-three-dots\"></i></button>");
            builder.OpenElement(11, "ul");
            builder.AddAttribute(12, "class", "dropdown-menu");
            builder.OpenElement(13, "li");
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "class", "dropdown-item text-danger");
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleRemoveLine(Line.LineId)));
            builder.AddContent(17, _localizer["Remove Product"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(18, "td");
        builder.OpenElement(19, "div");
        // IsLastInGroup adds bottom padding that separates groups; otherwise the class string ends
        // in a trailing space, which a class list ignores.
        builder.AddAttribute(20, "class", "d-flex align-items-center py-1 " + (IsLastInGroup ? "pb-2" : ""));
        builder.OpenElement(21, "p");
        // A parent is always bold, a child is indented with ps-3 and a standalone line is bold.
        // The two branches use different sequence numbers so the diff treats them as distinct
        // attributes.
        if (IsParent)
        {
            builder.AddAttribute(22, "class", "m-0 fw-bold");
        }
        else
        {
            builder.AddAttribute(23, "class", "m-0 " + (HasParent ? "ps-3" : "fw-bold"));
        }
        builder.AddContent(24, Line.ProductName);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(25, "td");
        builder.AddAttribute(26, "class", "text-end align-middle pe-2");
        // A parent shows its quantity as read-only text, a standalone line gets the editable
        // selector, and a child line leaves the cell empty.
        if (IsParent)
        {
            builder.AddContent(27, Line.Quantity);
        }
        else if (!HasParent)
        {
            builder.OpenComponent<BasketQuantitySelector>(28);
            builder.AddAttribute(29, "Quantity", Line.Quantity);
            // The selector's new value goes straight to QuantityChanged. No quantity is kept here,
            // so the new value appears only after the parent re-renders this component with an
            // updated Line.
            builder.AddAttribute(30, "QuantityChanged", EventCallback.Factory.Create<int>(this, HandleQuantityChanged));
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(31, "td");
        builder.AddAttribute(32, "class", "text-end align-middle");
        // An unavailable line shows a localized label instead of a price; otherwise
        // LineTotalWithoutAdminFee is formatted for the current culture.
        if (Line.Unavailable)
        {
            builder.AddContent(33, _localizer["Unavailable"].Value);
        }
        else
        {
            builder.AddContent(34, _cultureProvider.FormatCurrency(Line.LineTotalWithoutAdminFee));
        }
        builder.CloseElement();

        builder.CloseElement();

        // Errors of type "MandatoryGuestError" are left out and every other error is shown. The
        // query is deferred, so Any and the foreach in BuildMessageRow each run the filter.
        var errors = Line.Errors.Where(e => e.Type != "MandatoryGuestError");
        if (errors.Any())
        {
            // The region gives the helper its own sequence-number space, so its numbers starting
            // at 0 don't collide with the ones above. Using separate regions, 35 and 36, keeps
            // errors and warnings apart in the diff when only one set changes.
            builder.OpenRegion(35);
            BuildMessageRow(builder, errors, "alert bg-danger text-white d-flex w-100");
            builder.CloseRegion();
        }

        if (Line.Warnings.Any())
        {
            builder.OpenRegion(36);
            BuildMessageRow(builder, Line.Warnings, "alert bg-warning text-white d-flex w-100");
            builder.CloseRegion();
        }
    }

    /// <summary>
    /// Emits one extra row whose single cell spans three columns and holds one alert box per
    /// message, each styled with alertClass. Sequence numbers repeat on each loop pass, which is
    /// how Blazor expects loops to be numbered.
    /// </summary>
    private static void BuildMessageRow(RenderTreeBuilder builder, System.Collections.Generic.IEnumerable<ValidationInfo> messages, string alertClass)
    {
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, "td");
        builder.AddAttribute(2, "colspan", "3");
        foreach (var message in messages)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", alertClass);
            builder.AddAttribute(5, "role", "alert");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex");
            builder.AddMarkupContent(8, "<i class=\"flex-column align-self-center bi flex-shrink-0 me-2 bi-exclamation-lg fs-5\"></i>");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "flex-column align-content-center");
            builder.OpenElement(11, "div");
            builder.AddContent(12, message.Message);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Both handlers only await the parent's callbacks; an unbound EventCallback completes without
    /// doing anything.
    /// </summary>
    private async Task HandleRemoveLine(string lineId)
    {
        await RemoveLine.InvokeAsync(lineId);
    }

    private async Task HandleQuantityChanged(int quantity)
    {
        await QuantityChanged.InvokeAsync(quantity);
    }
}
