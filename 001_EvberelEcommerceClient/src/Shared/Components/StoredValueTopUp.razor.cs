/*
 * Renders a panel for adding funds to a stored-value balance: an amount input, an optional
 * card-surcharge line, a payment-provider picker and a submit button. The entered amount and the
 * chosen payment type live in component fields, updated by callbacks from the child input and
 * picker. On submit, the surcharge derived from SurchargeRate is added to the amount and the total
 * and payment type go to the parent through AddFunds. The button stays disabled while that
 * callback runs. The provider list is filled during initialization, after bootstrap data has
 * loaded, so the first render may show an empty picker.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Pages.Account.Components;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Shared.Components;

public class StoredValueTopUp : ComponentBase
{
    /// <summary>
    /// Added as an attribute to every element this component emits, and written literally into the
    /// chevron markup, so scoped CSS rules match them.
    /// </summary>
    private const string CssScope = "b-67uo8j1is3";

    [Inject]
    private PaymentProviderClientFactory _paymentProviderClientFactory { get; set; }

    [Inject]
    private IEvberelModalService _modalService { get; set; }

    [Inject]
    private IEvberelBannerService _bannerService { get; set; }

    [Inject]
    private BootstrapService _bootstrapService { get; set; }

    [Inject]
    private IStringLocalizer<StoredValueTopUp> _localizer { get; set; }

    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    [Parameter]
    public string StoredValueDisplayName { get; set; }

    [Parameter]
    public decimal? SurchargeRate { get; set; }

    [Parameter]
    public EventCallback<(decimal topUpAmount, PaymentType paymentType)> AddFunds { get; set; }

    [Parameter]
    public bool Processing { get; set; }

    [Parameter]
    public Dictionary<PaymentType, string> Errors { get; set; }

    ActivityMonitor _monitor = new();

    /// <summary>
    /// Empty until OnInitializedAsync finishes, so the picker can render with no providers at
    /// first.
    /// </summary>
    private List<IPaymentProviderClient> _enabledCreditCardProviders = new();

    /// <summary>
    /// Holds the enum's default value until the user picks a provider, and that value is what
    /// PromptTopUp sends if nothing was picked.
    /// </summary>
    private PaymentType _activePaymentType;

    private decimal _topUpAmount;

    /// <summary>
    /// A null SurchargeRate makes the product null, so ?? yields 0 and the result is 0, never null.
    /// Rounding is toward zero: 33.33 at 1.5% is 0.49995, which gives 0.49. At 2.5%, 50 gives 1.25.
    /// </summary>
    private decimal? _surchargeAmount { get => Math.Round(_topUpAmount * (SurchargeRate / 100) ?? default, 2, MidpointRounding.ToZero); }

    /// <summary>
    /// Sequence numbers are fixed per source position so the renderer can diff frames. The
    /// conditional surcharge block has its own range (15–22), so showing or hiding it does not
    /// shift the other numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4 d-flex flex-column gap-2 justify-content-center align-items-center w-100");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex gap-2 flex-column align-items-center text-white");
        builder.AddAttribute(5, CssScope);
        builder.OpenComponent<Text>(6);
        builder.AddAttribute(7, "DisableMargin", true);
        builder.AddAttribute(8, "Typography", Typography.H6);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(10, _localizer["Add {0}", StoredValueDisplayName].Value);
        }));
        builder.CloseComponent();
        builder.OpenComponent<StoredValueInput>(11);
        builder.AddAttribute(12, "DarkMode", true);
        builder.AddAttribute(13, "TopUpAmount", _topUpAmount);
        // The callback is bound to this component, so each change re-renders it and recomputes the
        // surcharge line from the new amount.
        builder.AddAttribute(14, "TopUpAmountChanged", EventCallback.Factory.Create<decimal>(this, value => { _topUpAmount = value; }));
        builder.CloseComponent();
        builder.CloseElement();

        // A null rate fails the comparison, and a tiny amount can round down to 0, so the line
        // appears only when a positive surcharge would actually be charged.
        if (SurchargeRate > 0 && _surchargeAmount > 0)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "d-flex justify-content-center");
            builder.AddAttribute(17, CssScope);
            builder.OpenComponent<Text>(18);
            builder.AddAttribute(19, "DisableMargin", true);
            builder.AddAttribute(20, "Typography", Typography.Body2);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(22, _localizer["+ {0}% Credit/Debit Card surcharge of {1}", SurchargeRate.Value, _cultureProvider.FormatCurrency(_surchargeAmount.Value)].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "payment-provider-selection");
        builder.AddAttribute(25, CssScope);
        builder.OpenComponent<PaymentProviderSelection>(26);
        builder.AddAttribute(27, "EnabledPaymentProviders", _enabledCreditCardProviders);
        builder.AddAttribute(28, "PaymentTypeSelected", EventCallback.Factory.Create<PaymentType>(this, SetPaymentType));
        builder.AddAttribute(29, "Errors", Errors);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "d-flex justify-content-center");
        builder.AddAttribute(32, CssScope);
        builder.OpenComponent<Button>(33);
        // Blocks repeated submissions while the AddFunds callback started by PromptTopUp is still
        // running.
        builder.AddAttribute(34, "Disabled", _monitor.IsLoading);
        builder.AddAttribute(35, "Variant", Variant.Primary);
        builder.AddAttribute(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PromptTopUp));
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(38, "div");
            content.AddAttribute(39, "class", "d-flex flex-row justify-content-center align-items-center");
            content.AddAttribute(40, CssScope);
            if (_monitor.IsLoading)
            {
                content.OpenElement(41, "div");
                content.AddAttribute(42, "class", "me-2");
                content.AddAttribute(43, CssScope);
                content.AddContent(44, _localizer["Processing..."].Value);
                content.CloseElement();
                content.OpenElement(45, "div");
                content.AddAttribute(46, "class", "flex-column");
                content.AddAttribute(47, CssScope);
                content.OpenComponent<BubbleSpinner>(48);
                content.AddAttribute(49, "ColorClass", "bg-white");
                content.AddAttribute(50, "Size", BubbleSpinner.SpinnerSize.Small);
                content.CloseComponent();
                content.CloseElement();
            }
            else
            {
                content.OpenElement(51, "div");
                content.AddAttribute(52, "class", "me-2");
                content.AddAttribute(53, CssScope);
                content.AddContent(54, _localizer["Complete Payment"].Value);
                content.CloseElement();
                content.AddMarkupContent(55, "<i class=\"bi bi-chevron-right\" b-67uo8j1is3></i>");
            }
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    private async Task PromptTopUp()
    {
        // The parent receives the surcharge-inclusive total, for example 50 + 1.25 = 51.25, not
        // the amount the user typed. RunTask wraps the callback so _monitor.IsLoading can drive
        // the button's disabled state and spinner.
        await _monitor.RunTask(AddFunds.InvokeAsync((_topUpAmount + _surchargeAmount ?? default, _activePaymentType)));
    }

    protected override async Task OnInitializedAsync()
    {
        // The enabled providers are read only after the bootstrap info has loaded.
        await _bootstrapService.BootstrapInfoWrapper.LazyGet();

        // The three flags select the subset used for card payments; the result replaces the empty
        // initial list.
        _enabledCreditCardProviders = _paymentProviderClientFactory.EnabledPaymentProviders(true, false, false);
    }

    private void SetPaymentType(PaymentType paymentType)
    {
        // Clears the parent's dictionary in place, so errors shown for the previous provider
        // disappear. Errors must be non-null by the time a type is picked.
        Errors.Clear();
        _activePaymentType = paymentType;
        // Re-renders so the picker and the Errors passed to it reflect the new selection.
        StateHasChanged();
    }
}
