/*
 * Renders one cart row for a payment plan. The plan name and an icon sit on the left. On the right
 * is the admin fee, shown only when it is nonzero, and a remove button, shown unless ReadOnly is
 * set. The component keeps no state beyond its parameters, and a click on the button goes straight
 * to OnPaymentPlanRemoved.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class PaymentPlanCartLine : ComponentBase
{
    /// <summary>
    /// SVG path element passed to Icon through its Markup attribute; a constant, so the same string
    /// reaches the icon on every render.
    /// </summary>
    private const string PaymentPlanIconMarkup =
        "<path fill=\"currentColor\" d=\"M12 2C6.486 2 2 6.486 2 12s4.486 10 10 10a9.954 9.954 0 0 0 3-.46v-2.13a7.946 7.946 0 0 1-3 .59c-4.411 0-8-3.589-8-8s3.589-8 8-8c3.35 0 6.22 2.072 7.41 5h2.13C20.261 4.947 16.468 2 12 2Zm-1 4v5.586l-3.707 3.707 1.414 1.414L13 12.414V6h-2Zm8.404 5v1.463c-.363.044-2.404.41-2.404 2.754 0 3.42 3.967 2.405 3.967 4.687 0 1.142-.773 1.17-.93 1.17-.143 0-1.084.072-1.084-1.676h-2.02c0 2.961 2.244 3.197 2.577 3.24V24h1.07v-1.361c.361-.043 2.406-.365 2.406-2.748 0-3.282-3.985-2.653-3.986-4.666 0-1.153.953-1.19 1.096-1.19.262 0 .884.222.884 1.627H23c0-2.689-2.175-3.109-2.518-3.172V11h-1.078Z\"/>";

    /// <summary>
    /// May be null: the name then renders empty, and the fee block is skipped.
    /// </summary>
    [Parameter]
    public PaymentPlanResponse PaymentPlan { get; set; }

    /// <summary>
    /// Invoked with no argument when the remove button is clicked; the parent decides what removal
    /// does.
    /// </summary>
    [Parameter]
    public EventCallback OnPaymentPlanRemoved { get; set; }

    /// <summary>
    /// When true, the remove button is hidden and the fee is drawn in H5 instead of Body1.
    /// </summary>
    [Parameter]
    public bool ReadOnly { get; set; }

    [Inject] private IStringLocalizer<PaymentPlanCartLine> _localizer { get; set; } = default!;

    [Inject] private ICultureProvider _cultureProvider { get; set; } = default!;

    /// <summary>
    /// Sequence numbers are fixed literals tied to each source position so Blazor's diff can match
    /// frames between renders; give new frames fresh numbers rather than computing them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-content-center justify-content-between w-100");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex gap-2");
        builder.OpenComponent<Icon>(4);
        builder.AddAttribute(5, "Markup", PaymentPlanIconMarkup);
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n        ");
        builder.OpenElement(7, "div");
        builder.OpenComponent<Text>(8);
        builder.AddAttribute(9, "DisableMargin", true);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
        {
            // The null-conditional makes a missing plan render as empty text instead of throwing.
            content.AddContent(11, PaymentPlan?.PaymentPlanName);
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(12, " \r\n    ");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "d-flex flex-column");
        // A fee of exactly 0 is hidden. The null check also guards the lambda below, which
        // dereferences PaymentPlan directly.
        if (PaymentPlan != null && PaymentPlan.AdminFeeBaseAndInclusive != 0)
        {
            builder.OpenElement(15, "div");
            builder.OpenComponent<Text>(16);
            builder.AddAttribute(17, "DisableMargin", true);
            // ReadOnly switches the fee typography to match the read-only layout: H5 when true,
            // Body1 otherwise.
            builder.AddAttribute(18, "Typography", ReadOnly ? Typography.H5 : Typography.Body1);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(20, _cultureProvider.FormatCurrency(PaymentPlan.AdminFeeBaseAndInclusive));
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        if (!ReadOnly)
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "d-flex justify-content-end w-100");
            builder.OpenComponent<Button>(23);
            // Wraps the parameterless callback as a mouse-click callback, with this component as
            // receiver so it re-renders after the handler completes.
            builder.AddAttribute(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPaymentPlanRemoved));
            builder.AddAttribute(25, "ContentTypography", Typography.Overline);
            builder.AddAttribute(26, "CssClass", "d-flex p-0 m-0 bg-unset");
            builder.AddAttribute(27, "Variant", Variant.Text);
            builder.AddAttribute(28, "Size", ButtonSize.Small);
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(content =>
            {
                // The visible label comes from the localizer key "remove".
                content.AddContent(30, _localizer["remove"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }
}
