/*
 * Renders a modal for choosing or viewing a payment plan, with a title, a dropdown when several
 * plans are offered, a breakdown of the chosen plan, and an action row. OnInitialized picks the
 * mode. In read-only mode with a plan passed in, only that plan is shown; otherwise PaymentPlans
 * is indexed by id and a lone plan is preselected. Dropdown choices go through OnSelect, which
 * sets both the selected id and the selected plan. Confirm closes the cascaded ModalInstance with
 * the chosen plan, or cancels it in read-only mode.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components.Molecules.PaymentPlan;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules.Modals;

public class PaymentPlanModal : ComponentBase
{
    /// <summary>
    /// Added as an attribute to each raw element so the component's scoped CSS rules match it;
    /// child components such as Text and Button do not receive it from here.
    /// </summary>
    private const string CssScope = "b-f8hs64e3w2";

    /// <summary>
    /// Provided by the modal host; Cancel and Close on it are how this component ends the dialog.
    /// </summary>
    [CascadingParameter] public ModalInstance Instance { get; set; }
    [Parameter] public string Title { get; set; }
    [Parameter] public List<PaymentPlanResponse> PaymentPlans { get; set; }
    [Parameter] public bool ReadOnly { get; set; } = false;
    [Parameter] public PaymentPlanResponse SelectedPaymentPlan { get; set; }

    [Inject]
    private IBootstrapState _bootstrapState
    {
        get;
        set;
    }

    [Inject]
    private IStringLocalizer<PaymentPlanModal> _localizer
    {
        get;
        set;
    }

    /// <summary>
    /// Plans keyed by PaymentPlanId. This stays null in the read-only path, so BuildRenderTree
    /// reads Count only when ReadOnly is false, and HasAnyAdditiveTax treats null as the read-only
    /// case.
    /// </summary>
    private Dictionary<int, PaymentPlanResponse> _paymentPlans { get; set; }
    /// <summary>
    /// No value means nothing is chosen yet, which keeps Confirm disabled.
    /// </summary>
    private int? _selectedPaymentPlanId { get; set; }
    private PaymentPlanResponse _selectedPaymentPlan { get; set; }
    private PaymentPlanSettings _paymentPlanSettings { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center mb-2");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<Text>(3);
        builder.AddAttribute(4, "DisableMargin", true);
        builder.AddAttribute(5, "Typography", Typography.H6);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, Title)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "mt-2 payment-plan-modal");
        builder.AddAttribute(11, CssScope);
        // The dropdown appears only with two or more plans, since a single plan is preselected in
        // OnInitialized. ReadOnly is tested first because _paymentPlans may be null in that mode.
        if (!ReadOnly && _paymentPlans.Count > 1)
        {
            builder.OpenComponent<AdvancedDropdown<KeyValuePair<int, PaymentPlanResponse>>>(12);
            builder.AddAttribute(13, "Items", _paymentPlans.ToList());
            builder.AddAttribute(14, "ItemSelected",
                EventCallback.Factory.Create<KeyValuePair<int, PaymentPlanResponse>>(this, item => OnSelect(item.Key)));
            builder.AddAttribute(15, "PlaceholderText", _localizer["Select a payment plan"].Value);
            // Marks the entry whose key equals the current selection; with no selection, no entry
            // matches.
            builder.AddAttribute(16, "IsSelected",
                (Func<KeyValuePair<int, PaymentPlanResponse>, bool>)(item => _selectedPaymentPlanId == item.Key));
            builder.AddAttribute(17, "HideSelectedIcon", true);
            // Both the closed dropdown and each list entry show the plan name. The sequence passed
            // in is the first of two that RenderPaymentPlanName may use, so 20 and 23 stay
            // unassigned here.
            builder.AddAttribute(18, "SelectedTemplate",
                (RenderFragment<KeyValuePair<int, PaymentPlanResponse>>)(context => content => RenderPaymentPlanName(content, 19, context.Value)));
            builder.AddAttribute(21, "ItemTemplate",
                (RenderFragment<KeyValuePair<int, PaymentPlanResponse>>)(context => content => RenderPaymentPlanName(content, 22, context.Value)));
            builder.CloseComponent();
            builder.OpenComponent<Divider>(25);
            builder.CloseComponent();
        }

        if (_selectedPaymentPlan != null)
        {
            // Help text shows only when settings provide it and the selected plan carries an
            // additive tax.
            if (!string.IsNullOrEmpty(_paymentPlanSettings?.PaymentPlanPriceHelpText) && HasAnyAdditiveTax())
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "my-2");
                builder.AddAttribute(28, CssScope);
                builder.OpenComponent<Text>(29);
                builder.AddAttribute(30, "DisableMargin", true);
                builder.AddAttribute(31, "Typography", Typography.Caption);
                builder.AddAttribute(32, "ChildContent",
                    (RenderFragment)(content => content.AddContent(33, _paymentPlanSettings.PaymentPlanPriceHelpText)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenComponent<PaymentPlanList>(34);
            builder.AddAttribute(35, "Class", "pt-0");
            builder.AddAttribute(36, "PaymentPlan", _selectedPaymentPlan);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenComponent<ModalActions>(38);
        builder.AddAttribute(39, "ChildContent", (RenderFragment)BuildActions);
        builder.CloseComponent();
    }

    private void RenderPaymentPlanName(RenderTreeBuilder builder, int sequence, PaymentPlanResponse paymentPlan)
    {
        if (!string.IsNullOrWhiteSpace(paymentPlan.PaymentPlanName))
        {
            builder.AddContent(sequence, paymentPlan.PaymentPlanName);
            return;
        }

        // Used when the name is blank or whitespace: a plan with three installments shows the
        // localized form of "3 Installments". Using sequence + 1 keeps this text frame distinct
        // from the name branch.
        builder.AddContent(sequence + 1, _localizer["{0} Installments", paymentPlan.Installments.Count].Value);
    }

    private void BuildActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "d-flex flex-column flex-md-row justify-content-end align-items-center");
        builder.AddAttribute(42, CssScope);

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "col-12 col-md-6");
        builder.AddAttribute(45, CssScope);
        // Without settings this left column is still rendered but empty, so the buttons keep their
        // place on the right.
        if (_paymentPlanSettings != null)
        {
            builder.OpenComponent<Text>(46);
            builder.AddAttribute(47, "DisableMargin", true);
            builder.AddAttribute(48, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(49, "a");
                // Opens the disclaimer in a new tab, with the settings' plan description as the
                // link text.
                content.AddAttribute(50, "href", _paymentPlanSettings.PaymentPlanDisclaimerLink);
                content.AddAttribute(51, "target", "_blank");
                content.AddAttribute(52, CssScope);
                content.AddContent(53, _paymentPlanSettings.PaymentPlanDescription);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "d-flex flex-column-reverse flex-md-row col-12 col-md-6 gap-2");
        builder.AddAttribute(57, CssScope);
        // Read-only mode offers only Confirm, which then cancels instead of returning a plan.
        if (!ReadOnly)
        {
            builder.OpenComponent<Button>(58);
            builder.AddAttribute(59, "CssClass", "flex-grow-1");
            builder.AddAttribute(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
            builder.AddAttribute(61, "Variant", Variant.Outlined);
            builder.AddAttribute(62, "ChildContent", (RenderFragment)(content => content.AddContent(63, _localizer["Cancel"].Value)));
            builder.CloseComponent();
        }

        builder.OpenComponent<Button>(64);
        builder.AddAttribute(65, "CssClass", "flex-grow-1");
        // An id is set by preselecting a lone plan, by OnSelect, or by the plan passed in
        // read-only mode.
        builder.AddAttribute(66, "Disabled", !_selectedPaymentPlanId.HasValue);
        builder.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnConfirm));
        builder.AddAttribute(68, "ChildContent", (RenderFragment)(content => content.AddContent(69, _localizer["Confirm"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        // Settings may be null; the help text and disclaimer checks both test for that.
        _paymentPlanSettings = _bootstrapState.Bootstrap.GetItem().PaymentPlanSettings;

        // Read-only with a plan passed in: show only that plan and leave _paymentPlans null.
        if (ReadOnly && SelectedPaymentPlan != null)
        {
            _selectedPaymentPlan = SelectedPaymentPlan;
            _selectedPaymentPlanId = _selectedPaymentPlan.PaymentPlanId;
        }
        else
        {
            // Also reached when ReadOnly is set but no plan was passed. PaymentPlans must not be
            // null here, and ToDictionary throws if two plans share a PaymentPlanId.
            _paymentPlans = PaymentPlans.Select(paymentPlan => new { paymentPlan })
                .ToDictionary(x => x.paymentPlan.PaymentPlanId, x => x.paymentPlan);

            // A lone plan is selected at once, so Confirm is enabled without showing a dropdown.
            if (_paymentPlans is { Count: 1 })
            {
                _selectedPaymentPlanId = _paymentPlans.FirstOrDefault().Key;
                _selectedPaymentPlan = _paymentPlans.FirstOrDefault().Value;
            }
        }

        base.OnInitialized();
    }

    /// <summary>
    /// e must be a key of _paymentPlans; otherwise the indexer throws KeyNotFoundException.
    /// </summary>
    public void OnSelect(int e)
    {
        _selectedPaymentPlanId = e;
        _selectedPaymentPlan = _paymentPlans[_selectedPaymentPlanId.Value];
    }

    void OnConfirm()
    {
        // In read-only mode Confirm only cancels, so the caller gets no plan through this path.
        if (!ReadOnly)
            Instance.Close(_selectedPaymentPlan);
        else
            Instance.Cancel();
    }

    /// <summary>
    /// With no plan lookup built, the plan passed in is checked. Otherwise the plan looked up by
    /// the selected id is checked, and the result is false until something is selected.
    /// </summary>
    bool HasAnyAdditiveTax()
    {
        // Null only in the read-only path, where SelectedPaymentPlan is the plan on screen.
        if (_paymentPlans == null)
            return DoesPlanHaveAdditiveTax(SelectedPaymentPlan);

        if (_selectedPaymentPlanId.HasValue
            && _paymentPlans.TryGetValue(_selectedPaymentPlanId.Value, out PaymentPlanResponse selectedPaymentPlan))
            return DoesPlanHaveAdditiveTax(selectedPaymentPlan);

        return false;
    }

    private bool DoesPlanHaveAdditiveTax(PaymentPlanResponse paymentPlan)
    {
        // True when any single flag is set. A null Installments list yields null, and == true
        // turns that into false. A list whose second of three installments has HasAdditiveTax set
        // yields true.
        return paymentPlan.HasAdminFeeAdditiveTax || paymentPlan.HasDepositAdditiveTax ||
               paymentPlan.HasFutureInstallmentsSurchargeTotalAdditiveTax || paymentPlan.Installments?.Any(i => i.HasAdditiveTax) == true;
    }
}
