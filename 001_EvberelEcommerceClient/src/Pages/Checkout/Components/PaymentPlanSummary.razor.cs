/*
 * Renders a payment plan breakdown. A heading row shows TotalPaymentPlanCost as passed in; it is
 * not summed from the installments. Below it, one row per installment gives the date and
 * AmountWithSurcharge, with an asterisk on rows that carry a surcharge. A footnote appears when
 * any row has that flag, built from SurchargeRate and SurchargeAmount, which the parent supplies
 * separately from the installments.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class PaymentPlanSummary : ComponentBase
{
    /// <summary>
    /// Must be non-null, because both the row loop and HasSurcharge enumerate it; an empty list
    /// renders no rows and no footnote.
    /// </summary>
    [Parameter]
    public List<PaymentPlanInstallmentSummary> InstallmentSummaries { get; set; }

    [Parameter]
    public decimal TotalPaymentPlanCost { get; set; }

    [Parameter]
    public decimal SurchargeAmount { get; set; }

    /// <summary>
    /// Read through .Value only when HasSurcharge is true, so it must be set whenever any
    /// installment is flagged.
    /// </summary>
    [Parameter]
    public decimal? SurchargeRate { get; set; }

    /// <summary>
    /// Recomputed on every access; true as soon as one installment has HasSurcharge set.
    /// </summary>
    public bool HasSurcharge => InstallmentSummaries.Any(i => i.HasSurcharge);

    [Inject] private IStringLocalizer<PaymentPlanSummary> _localizer { get; set; } = default!;

    [Inject] private ICultureProvider _cultureProvider { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-between my-2");
        builder.OpenComponent<Text>(2);
        builder.AddAttribute(3, "DisableMargin", true);
        builder.AddAttribute(4, "Typography", Typography.H5);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            // The localizer key is the English sentence itself.
            content.AddContent(6, _localizer["To be paid via Payment Plan"].Value);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n    ");
        builder.OpenComponent<Text>(8);
        builder.AddAttribute(9, "DisableMargin", true);
        builder.AddAttribute(10, "Typography", Typography.H5);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(12, _cultureProvider.FormatCurrency(TotalPaymentPlanCost));
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(13, "\r\n\r\n");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "d-grid gap-2 half-width-desktop full-width-mobile");
        // Each iteration reuses the same sequence numbers and no key is set, so rows are matched
        // to earlier renders by position.
        foreach (var installment in InstallmentSummaries)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row");

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "text-start col-8");
            builder.OpenComponent<Text>(20);
            builder.AddAttribute(21, "Typography", Typography.Caption);
            builder.AddAttribute(22, "DisableMargin", true);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(content =>
            {
                // ToShortDateString uses the current culture's short date pattern, and the result
                // fills the {0} placeholder.
                content.AddContent(24, _localizer["Installment Payment on {0}", installment.InstallmentDate.ToShortDateString()].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(25, "\r\n            ");

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "text-end col-4");
            builder.OpenComponent<Text>(28);
            builder.AddAttribute(29, "Typography", Typography.Caption);
            builder.AddAttribute(30, "DisableMargin", true);
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(content =>
            {
                // The asterisk ties this row to the footnote rendered after the list.
                content.AddContent(32, installment.HasSurcharge ? "*" : "");
                // The shown amount already includes any surcharge, and FormatCurrency applies the
                // culture provider's currency formatting.
                content.AddContent(33, _cultureProvider.FormatCurrency(installment.AmountWithSurcharge));
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();

        if (HasSurcharge)
        {
            builder.OpenElement(34, "div");
            builder.OpenComponent<Text>(35);
            builder.AddAttribute(36, "DisableMargin", true);
            builder.AddAttribute(37, "Typography", Typography.Overline);
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(content =>
            {
                // Unlike the row amounts, the values here are formatted through the localizer's
                // format arguments, next to a literal dollar sign in the key. For example, rate
                // 2.5 yields "@ 2.5%".
                content.AddContent(39, _localizer["*Credit/Debit Card surcharge included on Installment Payments @ {0}% totaling ${1}", SurchargeRate.Value, SurchargeAmount].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
