/*
 * Renders a payment plan as a grid of fee rows that BuildRenderTree builds by hand. Rows appear in
 * this order when their data is present: admin fee, deposit, one row per installment sorted by
 * date, then a surcharge row. Each row pairs a localized label with an amount formatted by the
 * culture provider. AddText wraps both in the Text component. Label and Amount build the child
 * fragments, and Amount adds a localized "plus tax" note only in payment review mode.
 */
using System.Linq;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules.PaymentPlan
{
    public class PaymentPlanList : ComponentBase
    {
        [Inject] private ICultureProvider _cultureProvider { get; set; } = default!;
        [Inject] private IStringLocalizer<PaymentPlanList> _localizer { get; set; } = default!;

        /// <summary>
        /// Must be set before the first render, because BuildRenderTree reads its members with no
        /// null check.
        /// </summary>
        [Parameter] public PaymentPlanResponse PaymentPlan { get; set; } = default!;
        /// <summary>
        /// Review mode does three things: it puts an asterisk before the admin fee amount, switches
        /// the surcharge wording and turns on the "plus tax" suffix in Amount.
        /// </summary>
        [Parameter] public bool PaymentReview { get; set; } = false;
        [Parameter] public bool ShowSurchargeValue { get; set; } = false;
        [Parameter] public bool ShowTaxInfo { get; set; } = false;
        [Parameter] public string? Class { get; set; } = default;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Class is added after a space, so a null Class leaves only a trailing space in the
            // attribute.
            builder.AddAttribute(1, "class", "fee-grid fee-container " + Class);

            // Only an amount of exactly zero hides the row, so negative amounts are still shown.
            if (PaymentPlan.AdminFeeBaseAndInclusive != 0m)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "fee-row");

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "fee-text evberel-text--primary");
                AddText(builder, 10, Label(_localizer["Admin Fee (Due Now)"]));
                builder.CloseElement();

                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "fee-row");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "d-flex");
                // The asterisk sits inside the same d-flex container, so it shows inline before
                // the amount.
                if (PaymentReview)
                {
                    builder.OpenComponent<Text>(24);
                    builder.AddAttribute(25, "DisableMargin", true);
                    builder.AddAttribute(26, "ChildContent", Label("*"));
                    builder.CloseComponent();
                }
                AddText(builder, 30,
                    Amount(_cultureProvider.FormatCurrency(PaymentPlan.AdminFeeBaseAndInclusive), PaymentPlan.HasAdminFeeAdditiveTax),
                    "evberel-text--primary");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            if (PaymentPlan.DepositBaseAndInclusive != 0m)
            {
                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "fee-row evberel-text--primary");

                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "fee-text");
                AddText(builder, 50, Label(_localizer["Deposit (Due Now)"]));
                builder.CloseElement();

                builder.OpenElement(60, "div");
                builder.AddAttribute(61, "class", "fee-row");
                AddText(builder, 70,
                    Amount(_cultureProvider.FormatCurrency(PaymentPlan.DepositBaseAndInclusive), PaymentPlan.HasDepositAdditiveTax));
                builder.CloseElement();

                builder.CloseElement();
            }

            // A null or empty installment list renders no installment rows and no placeholder.
            if (PaymentPlan.Installments != null && PaymentPlan.Installments.Count > 0)
            {
                // Each pass reuses sequence numbers 80 to 114, so every installment row has the
                // same tree shape.
                foreach (var installment in PaymentPlan.Installments.OrderBy(p => p.InstallmentDate))
                {
                    // ToShortDateString formats with the current thread culture, not with the
                    // injected culture provider.
                    var date = installment.InstallmentDate.ToShortDateString();

                    builder.OpenElement(80, "div");
                    // An installment that is not due now gets the class "fee-row " with a trailing
                    // space.
                    builder.AddAttribute(81, "class", "fee-row " + (installment.DueNow ? "evberel-text--primary" : ""));

                    builder.OpenElement(82, "div");
                    builder.AddAttribute(83, "class", "fee-text");
                    AddText(builder, 90, Label(installment.DueNow
                        ? _localizer["Installment Payment on {0} (Due Now)", date]
                        : _localizer["Installment Payment on {0}", date]));
                    builder.CloseElement();

                    builder.OpenElement(100, "div");
                    builder.AddAttribute(101, "class", "fee-row");
                    AddText(builder, 110,
                        Amount(_cultureProvider.FormatCurrency(installment.BaseAndInclusiveTaxAmount), installment.HasAdditiveTax));
                    builder.CloseElement();

                    builder.CloseElement();
                }
            }

            // The row appears whenever a rate is present, even if the rate is zero.
            if (PaymentPlan.SurchargeRate.HasValue)
            {
                builder.OpenElement(120, "div");
                builder.AddAttribute(121, "class", "fee-row");

                builder.OpenElement(122, "div");
                builder.AddAttribute(123, "class", "fee-text");
                AddText(builder, 130, Label(PaymentReview
                    ? _localizer["Total Credit/Debit Card surcharge @ {0}% on installment payments", PaymentPlan.SurchargeRate]
                    : _localizer["A Credit/Debit Card surcharge of {0}% will be charged at time of payment", PaymentPlan.SurchargeRate]));
                builder.CloseElement();

                // The rate text is always shown, but the total surcharge amount is shown only on
                // request.
                if (ShowSurchargeValue)
                {
                    builder.OpenElement(140, "div");
                    builder.AddAttribute(141, "class", "fee-row");
                    AddText(builder, 150,
                        Amount(_cultureProvider.FormatCurrency(PaymentPlan.FutureInstallmentsSurchargeTotalBaseAndInclusive),
                            PaymentPlan.HasFutureInstallmentsSurchargeTotalAdditiveTax),
                        "d-flex");
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Attributes use offsets +1 to +4 from the base sequence, so callers space their bases at
        /// least 5 apart. For example, base 10 uses 10 to 14 and the next block starts at 20.
        /// Offset +3 is left out when cssClass is null, and the other sequence numbers stay fixed
        /// so the diff still lines up.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, RenderFragment content, string? cssClass = null)
        {
            builder.OpenComponent<Text>(sequence);
            builder.AddAttribute(sequence + 1, "Typography", Typography.Body2);
            builder.AddAttribute(sequence + 2, "DisableMargin", true);
            if (cssClass != null)
            {
                builder.AddAttribute(sequence + 3, "Class", cssClass);
            }
            builder.AddAttribute(sequence + 4, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Static, because it only captures the given text.
        /// </summary>
        private static RenderFragment Label(string text) => builder => builder.AddContent(0, text);

        /// <summary>
        /// An instance method, because the fragment reads PaymentReview and _localizer when it
        /// renders. Its sequence numbers start again at 0 inside the fragment.
        /// </summary>
        private RenderFragment Amount(string formattedAmount, bool hasAdditiveTax) => builder =>
        {
            builder.AddContent(0, formattedAmount);
            if (PaymentReview && hasAdditiveTax)
            {
                builder.OpenElement(1, "span");
                // The cast takes the localized string value, and the key's leading space separates
                // the note from the amount.
                builder.AddContent(2, (string)_localizer[" (plus tax)"]);
                builder.CloseElement();
            }
        };
    }
}
