/*
 * Renders a list of payment-plan installments, one block per entry in Installments, showing the
 * plan name, due date and currency amount, and reflects the outcome of a payment attempt. Success
 * and Error apply to every block at once. Success tints the text and adds a check icon. Error
 * tints it red and, when Responses holds an entry whose InstallmentId matches the installment's
 * Id, adds that response's error text beneath it. BuildRenderTree builds the whole tree by hand
 * with fixed sequence numbers.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.PaymentPlans;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Linq;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Account.Components;

public class PayNowTable : ComponentBase
{
    /// <summary>
    /// SVG path markup handed to the Icon component as its Markup; it is rendered only when Success
    /// is true.
    /// </summary>
    private const string CheckIconMarkup = "<path fill=\"currentColor\" d=\"m10 17-5-5 1.41-1.42L10 14.17l7.59-7.59L19 8m-7-6a10 10 0 1 0 0 20 10 10 0 0 0 0-20Z\"/>\r\n  <path fill=\"#fff\" d=\"m10 17-5-5 1.41-1.42L10 14.17l7.59-7.59L19 8\"/>";

    [Parameter]
    public List<GuestPaymentPlanInfo> Installments { get; set; }

    [Parameter]
    public bool Error { get; set; }

    [Parameter]
    public List<PayInstallmentsResponse> Responses { get; set; }

    [Parameter]
    public bool Success { get; set; }

    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        // Installments must be set before rendering, since the loop reads it without a null check;
        // an empty list yields just the outer div.
        foreach (GuestPaymentPlanInfo item in Installments)
        {
            builder.OpenElement(1, "div");
            // The two flags are appended independently, so Success and Error together add both
            // classes, and with neither the string ends in two spaces that the browser ignores.
            builder.AddAttribute(2, "class", "d-flex flex-column gap-1 mb-3 " + (Success ? "evberel-text--primary" : "") + " " + (Error ? "evberel-text--error" : ""));

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex justify-content-between");
            builder.OpenComponent<Text>(5);
            builder.AddAttribute(6, "DisableMargin", true);
            builder.AddAttribute(7, "Typography", Typography.Body2);
            // Each lambda captures the current iteration's item, so every fragment renders its own
            // installment even though the fragments run later, when Text renders.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(9, item.PaymentPlan)));
            builder.CloseComponent();
            if (Success)
            {
                builder.OpenComponent<Icon>(10);
                builder.AddAttribute(11, "Markup", CheckIconMarkup);
                builder.AddAttribute(12, "Size", 20);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex justify-content-between");
            builder.OpenComponent<Text>(16);
            builder.AddAttribute(17, "DisableMargin", true);
            builder.AddAttribute(18, "Typography", Typography.Body2);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(20, DateExtensions.ToShortDateString(item.DueDate))));
            builder.CloseComponent();
            builder.OpenComponent<Text>(22);
            builder.AddAttribute(23, "DisableMargin", true);
            builder.AddAttribute(24, "Typography", Typography.Body2);
            // The amount goes through the injected culture provider's FormatCurrency, so its
            // currency format follows that provider.
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(26, _cultureProvider.FormatCurrency(item.Amount.Value))));
            builder.CloseComponent();
            builder.CloseElement();

            if (Error && Responses != null && Responses.Any())
            {
                // If several responses share the InstallmentId, only the first is shown;
                // installments without a match get no error line even when Error is set.
                PayInstallmentsResponse response = Responses.FirstOrDefault(x => x.InstallmentId == item.Id);
                if (response != null)
                {
                    builder.OpenElement(27, "div");
                    builder.AddAttribute(28, "class", "evberel-text--error text-wrap");
                    builder.OpenComponent<Text>(29);
                    builder.AddAttribute(30, "DisableMargin", true);
                    builder.AddAttribute(31, "Typography", Typography.Caption);
                    builder.AddAttribute(32, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(33, response.Error)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
