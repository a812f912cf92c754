/*
 * Renders the payment-plan choice for a shop product: nothing when the product is not available on
 * a payment plan, a Yes/No prompt when no plan is attached to the selection, or a summary of the
 * attached plan with a remove button. The prompt text comes from bootstrap settings loaded once at
 * initialization. The component holds no selection of its own. Every choice is raised through
 * OnPaymentPlanSelectionChange, and the next render follows whatever PaymentPlanSelection the
 * parent then passes in.
 */
namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

using ProductSelection = Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

public partial class PaymentPlanSelector : ComponentBase
{
    private const string PaymentPlanIconMarkup = "<path fill=\"currentColor\" d=\"M12 2C6.486 2 2 6.486 2 12s4.486 10 10 10a9.954 9.954 0 0 0 3-.46v-2.13a7.946 7.946 0 0 1-3 .59c-4.411 0-8-3.589-8-8s3.589-8 8-8c3.35 0 6.22 2.072 7.41 5h2.13C20.261 4.947 16.468 2 12 2Zm-1 4v5.586l-3.707 3.707 1.414 1.414L13 12.414V6h-2Zm8.404 5v1.463c-.363.044-2.404.41-2.404 2.754 0 3.42 3.967 2.405 3.967 4.687 0 1.142-.773 1.17-.93 1.17-.143 0-1.084.072-1.084-1.676h-2.02c0 2.961 2.244 3.197 2.577 3.24V24h1.07v-1.361c.361-.043 2.406-.365 2.406-2.748 0-3.282-3.985-2.653-3.986-4.666 0-1.153.953-1.19 1.096-1.19.262 0 .884.222.884 1.627H23c0-2.689-2.175-3.109-2.518-3.172V11h-1.078Z\"/>";

    private const string RemoveIconMarkup = "<path fill=\"none\" d=\"M0 0h24v24H0z\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"m6 17.998 12-12m0 12-12-12\"/>";

    [Inject] private BootstrapService _bootstrapService { get; set; } = null!;
    [Inject] private ICultureProvider _cultureProvider { get; set; } = null!;
    [Inject] private IStringLocalizer<PaymentPlanSelector> _localizer { get; set; } = null!;

    [Parameter] public bool AvailableOnPaymentPlan { get; set; }
    [Parameter] public int Quantity { get; set; }
    [Parameter] public bool? IsAddonSelected { get; set; }
    [Parameter] public ProductSelection.PaymentPlanSelection? PaymentPlanSelection { get; set; }
    [Parameter] public EventCallback<bool> OnPaymentPlanSelectionChange { get; set; }
    [Parameter] public bool IsPaymentPlanLoading { get; set; } = default!;

    private string _paymentPlanOptionText { get; set; } = default!;
    private bool? _paymentPlanDefaultSelection { get; set; }

    /// <summary>
    /// Loads the bootstrap info once per component instance. When the settings or their option text
    /// are absent, the localized "Use a payment plan?" string is used instead, so the label has a
    /// fallback.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        _paymentPlanOptionText = bootstrapInfo?.PaymentPlanSettings?.PaymentOptionText ?? _localizer["Use a payment plan?"];
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Sequence numbers are fixed literals that stay unique across both branches. This lets
    /// Blazor's diffing treat the prompt and the summary as distinct structures when the selection
    /// switches between them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (!AvailableOnPaymentPlan) return;

        // The prompt branch covers both a null selection and a selection whose PaymentPlan is
        // null.
        if (PaymentPlanSelection?.PaymentPlan is null)
        {
            // The prompt appears only while something is being bought: a positive quantity, or an
            // add-on explicitly selected, with null counting as not selected. With Quantity 0 and
            // IsAddonSelected null, nothing renders.
            var canSelectAddonPaymentPlan = Quantity > 0 || IsAddonSelected is true;
            if (!canSelectAddonPaymentPlan) return;

            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "payment-plan-container");

            __builder.OpenComponent<Icon>(2);
            __builder.AddAttribute(3, "Markup", PaymentPlanIconMarkup);
            __builder.CloseComponent();

            __builder.OpenComponent<Text>(4);
            __builder.AddAttribute(5, "Class", "label");
            __builder.AddAttribute(6, "Typography", Typography.P3);
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(8, _paymentPlanOptionText)));
            __builder.CloseComponent();

            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "class", "options");

            // Each checkbox ignores the bool it reports and raises a fixed value, true for Yes and
            // false for No. Clicking an already checked box therefore raises the same choice again
            // rather than clearing it.
            __builder.OpenComponent<BoundCheckbox>(11);
            __builder.AddAttribute(12, "IsChecked", IsYesChecked());
            __builder.AddAttribute(13, "OnChange", EventCallback.Factory.Create<bool>(this, () => HandlePaymentPlanSelectionChange(true)));
            __builder.AddAttribute(14, "ChildContent", (RenderFragment)(yesBuilder => yesBuilder.AddContent(15, _localizer["Yes"].Value)));
            __builder.CloseComponent();

            __builder.OpenComponent<BoundCheckbox>(16);
            __builder.AddAttribute(17, "IsChecked", IsNoChecked());
            __builder.AddAttribute(18, "OnChange", EventCallback.Factory.Create<bool>(this, () => HandlePaymentPlanSelectionChange(false)));
            __builder.AddAttribute(19, "ChildContent", (RenderFragment)(noBuilder => noBuilder.AddContent(20, _localizer["No"].Value)));
            __builder.CloseComponent();

            __builder.CloseElement();
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", "payment-plan-container");

            __builder.OpenComponent<Icon>(23);
            __builder.AddAttribute(24, "Markup", PaymentPlanIconMarkup);
            __builder.CloseComponent();

            __builder.OpenComponent<Text>(25);
            __builder.AddAttribute(26, "Class", "label");
            __builder.AddAttribute(27, "DisableMargin", true);
            // The plan's own name is used when it has non-whitespace text. Otherwise the localized
            // template takes the installment count, so a nameless plan with 3 installments reads
            // "Payment Plan: 3 Installments".
            __builder.AddAttribute(28, "ChildContent", (RenderFragment)(nameBuilder => nameBuilder.AddContent(29,
                string.IsNullOrWhiteSpace(PaymentPlanSelection.PaymentPlan.PaymentPlanName)
                    ? _localizer["Payment Plan: {0} Installments", PaymentPlanSelection.PaymentPlan.Installments.Count].Value
                    : PaymentPlanSelection.PaymentPlan.PaymentPlanName)));
            __builder.CloseComponent();

            // The fee line is omitted for a zero fee. Any other amount, including a negative one,
            // is shown as "+" followed by the culture-formatted value.
            if (PaymentPlanSelection.PaymentPlan.AdminFeeBaseAndInclusive != decimal.Zero)
            {
                __builder.OpenComponent<Text>(30);
                __builder.AddAttribute(31, "DisableMargin", true);
                __builder.AddAttribute(32, "ChildContent", (RenderFragment)(feeBuilder =>
                {
                    feeBuilder.AddContent(33, "+");
                    feeBuilder.AddContent(34, _cultureProvider.FormatCurrency(PaymentPlanSelection.PaymentPlan.AdminFeeBaseAndInclusive));
                }));
                __builder.CloseComponent();
            }

            // Removing the plan raises false, the same value as choosing No in the prompt.
            __builder.OpenComponent<IconButton>(35);
            __builder.AddAttribute(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandlePaymentPlanSelectionChange(false)));
            __builder.AddAttribute(37, "Markup", RemoveIconMarkup);
            __builder.CloseComponent();

            __builder.CloseElement();
        }
    }

    /// <summary>
    /// Yes reflects an attached plan. No is checked only when a selection object exists with no
    /// plan, so with a null selection neither box is checked.
    /// </summary>
    private bool IsYesChecked() => PaymentPlanSelection?.PaymentPlan is not null;
    private bool IsNoChecked() => PaymentPlanSelection is not null && PaymentPlanSelection.PaymentPlan is null;

    /// <summary>
    /// Forwards the choice to the parent. With no delegate bound, the EventCallback's InvokeAsync
    /// completes without effect.
    /// </summary>
    private async Task HandlePaymentPlanSelectionChange(bool isSelected)
    {
        await OnPaymentPlanSelectionChange.InvokeAsync(isSelected);
    }
}
