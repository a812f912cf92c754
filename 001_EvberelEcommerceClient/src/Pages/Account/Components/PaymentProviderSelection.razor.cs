/*
 * Shows the enabled payment providers as a radio-card group so the user can pick a PaymentType.
 * Each option gets an icon, a label, an optional surcharge or assist caption and an optional
 * error. BuildRenderTree sets up the RadioCard and hands it BuildOptions, which adds a loading bar
 * driven by Processing and one RadioCardOption per provider, each filled by BuildOption. The
 * highlighted option comes from _activePaymentType, which OnParametersSet copies from
 * ActivePaymentType and SetPaymentType overwrites on a click before notifying the parent through
 * PaymentTypeSelected. OnInitialized runs before the first render, so Errors is not null when
 * BuildOption reads it.
 */
using Evberel.Components.Client;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Account.Components;

public class PaymentProviderSelection : ComponentBase
{
    /// <summary>
    /// SVG path markup for the icon of Zip options; LoopIconMarkup serves Afterpay and
    /// CardIconMarkup every other payment type.
    /// </summary>
    private const string DiamondIconMarkup = "<path fill=\"currentColor\" d=\"M12 24C5.372 24 0 18.628 0 12S5.372 0 12 0s12 5.372 12 12-5.372 12-12 12Zm0-17.092L6.908 12 12 17.092 17.092 12 12 6.908Z\" />";

    private const string LoopIconMarkup = "<path fill=\"currentColor\" d=\"M22.315 4.87 18.98 2.96l-3.383-1.937c-2.236-1.282-5.03.328-5.03 2.91v.434c0 .241.124.463.337.579l1.57.896a.65.65 0 0 0 .974-.569V4.243c0-.51.55-.829.993-.578l3.084 1.773 3.074 1.764a.66.66 0 0 1 0 1.147l-3.074 1.763-3.084 1.774a.665.665 0 0 1-.993-.579v-.51c0-2.583-2.795-4.202-5.031-2.911L5.044 9.833 1.709 11.74c-2.245 1.292-2.245 4.54 0 5.83l3.335 1.91 3.383 1.936c2.236 1.282 5.03-.327 5.03-2.91v-.434a.653.653 0 0 0-.337-.578l-1.57-.896a.65.65 0 0 0-.974.568v1.031c0 .511-.55.83-.993.579L6.5 17.003 3.425 15.24a.66.66 0 0 1 0-1.147l3.074-1.764 3.084-1.773a.665.665 0 0 1 .993.578v.51c0 2.584 2.795 4.203 5.03 2.911l3.384-1.937 3.334-1.908c2.236-1.301 2.236-4.55-.01-5.84Z\"/>";

    private const string CardIconMarkup = "<path fill=\"currentColor\" d=\"M22.096 0H.845C.393 0 .028.386.028.864v4.318h22.885V.864c0-.478-.365-.864-.817-.864ZM.028 18.136c0 .478.365.864.817.864h21.25c.453 0 .818-.386.818-.864V7.556H.028v10.58Zm14.788-4.965c0-.12.092-.216.205-.216h4.214c.112 0 .204.097.204.216v1.943a.21.21 0 0 1-.204.215H15.02a.21.21 0 0 1-.205-.215V13.17Z\" />";

    [Parameter][EditorRequired] public List<IPaymentProviderClient> EnabledPaymentProviders { get; set; }

    [Parameter][EditorRequired] public EventCallback<PaymentType> PaymentTypeSelected { get; set; }

    [Parameter] public Dictionary<PaymentType, string> Errors { get; set; }

    [Parameter] public bool Dark { get; set; }

    [Parameter] public bool Processing { get; set; }

    [Parameter] public bool MultipleCreditCardProviders { get; set; }

    [Parameter] public PaymentType? ActivePaymentType { get; set; }

    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    /// <summary>
    /// Local copy of the selection, kept apart from the ActivePaymentType parameter so a click can
    /// update the highlight immediately; a null value highlights no option.
    /// </summary>
    private PaymentType? _activePaymentType;

    [Inject]
    private IStringLocalizer<PaymentProviderSelection> _localizer { set; get; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no enabled providers nothing is rendered at all, not even the title; the list
        // itself must not be null.
        if (!EnabledPaymentProviders.Any())
        {
            return;
        }

        builder.OpenComponent<RadioCard<PaymentType>>(0);
        builder.AddAttribute(1, "Class", "pt-3");
        builder.AddAttribute(2, "Dark", Dark);
        builder.AddAttribute(3, "Title", _localizer["Select Payment Type"].Value);
        // IsSelected is asked once per option; because it compares against the nullable field, no
        // option matches until a type has been set.
        builder.AddAttribute(4, "IsSelected", new Func<PaymentType, bool>(paymentType => paymentType == _activePaymentType));
        builder.AddAttribute(5, "OptionSelected", EventCallback.Factory.Create<PaymentType>(this, SetPaymentType));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildOptions);
        builder.CloseComponent();
    }

    private void BuildOptions(RenderTreeBuilder builder)
    {
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "pt-2");
        builder.OpenComponent<LoadingBar>(9);
        builder.AddAttribute(10, "Loading", Processing);
        builder.CloseComponent();
        builder.CloseElement();

        foreach (IPaymentProviderClient client in EnabledPaymentProviders)
        {
            builder.OpenComponent<RadioCardOption<PaymentType>>(11);
            builder.AddAttribute(12, "Value", client.PaymentType);
            // The lambda captures this iteration's client, so each option renders its own
            // provider.
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(optionBuilder => BuildOption(optionBuilder, client)));
            builder.CloseComponent();
        }
    }

    private void BuildOption(RenderTreeBuilder builder, IPaymentProviderClient client)
    {
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "pt-1");
        // Only Zip and Afterpay have their own icons; any other type, including every card
        // provider, falls to the default card icon.
        switch (client.PaymentType)
        {
            case PaymentType.Zip:
                builder.OpenComponent<Icon>(16);
                builder.AddAttribute(17, "Markup", DiamondIconMarkup);
                builder.CloseComponent();
                break;
            case PaymentType.Afterpay:
                builder.OpenComponent<Icon>(18);
                builder.AddAttribute(19, "Markup", LoopIconMarkup);
                builder.CloseComponent();
                break;
            default:
                builder.OpenComponent<Icon>(20);
                builder.AddAttribute(21, "Markup", CardIconMarkup);
                builder.CloseComponent();
                break;
        }
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "ms-4 text-capitalize w-100");
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "d-flex flex-column flex-md-row justify-content-md-between");

        builder.OpenElement(27, "div");
        builder.OpenComponent<Text>(28);
        builder.AddAttribute(29, "Typography", Typography.Subtitle2);
        builder.AddAttribute(30, "DisableMargin", true);
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(textBuilder =>
        {
            // When card payments come from a single provider, the generic localized Credit/Debit
            // Card label replaces that provider's own description. With
            // MultipleCreditCardProviders set, each card provider shows its Description so the
            // user can tell them apart.
            if (client.PaymentProviderType == PaymentProviderType.CreditCard && !MultipleCreditCardProviders)
            {
                textBuilder.AddContent(32, _localizer["Credit/Debit Card"].Value);
            }
            else
            {
                // Description is used as the localization key; IStringLocalizer returns the key
                // itself when no translation exists.
                textBuilder.AddContent(33, _localizer[client.Description].Value);
            }
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // The caption row appears only when there is something to put in it: a positive surcharge,
        // assist text, or both as two spans.
        if (client.Surcharge > decimal.Zero || client.AssistText != null)
        {
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "d-flex align-items-center");
            builder.OpenComponent<Text>(36);
            builder.AddAttribute(37, "DisableMargin", true);
            builder.AddAttribute(38, "Typography", Typography.Caption);
            builder.AddAttribute(39, "Class", "text-transform-none");
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(textBuilder =>
            {
                if (client.Surcharge > decimal.Zero)
                {
                    textBuilder.OpenElement(41, "span");
                    textBuilder.AddAttribute(42, "class", "text-evberel-mid");
                    // The surcharge is formatted as currency first and then inserted into the
                    // localized template's {0} placeholder.
                    textBuilder.AddContent(43, _localizer["Credit/Debit Card surcharge {0}", _cultureProvider.FormatCurrency(client.Surcharge)].Value);
                    textBuilder.CloseElement();
                }

                if (client.AssistText != null)
                {
                    textBuilder.OpenElement(44, "span");
                    textBuilder.AddAttribute(45, "class", "text-evberel-mid");
                    textBuilder.AddContent(46, _localizer[client.AssistText].Value);
                    textBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();

        // Errors is keyed by PaymentType, so at most one error shows per option. It sits below the
        // label row inside the text column, because that column is closed only after this block.
        if (Errors.ContainsKey(client.PaymentType))
        {
            builder.OpenElement(47, "div");
            builder.OpenComponent<Text>(48);
            builder.AddAttribute(49, "Typography", Typography.Body2);
            builder.AddAttribute(50, "class", "evberel-text--error");
            builder.AddAttribute(51, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(52, Errors[client.PaymentType])));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        // A parent that omits Errors leaves it null; replacing it with an empty dictionary lets
        // BuildOption call ContainsKey without checks.
        if (Errors == null)
        {
            Errors = new();
        }

        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        // This runs on every parameter update, so the parent's ActivePaymentType overrides any
        // selection made locally by SetPaymentType.
        _activePaymentType = ActivePaymentType;
        base.OnParametersSet();
    }

    private void SetPaymentType(PaymentType paymentType)
    {
        _activePaymentType = paymentType;
        // The callback's task is not awaited, so the local highlight and StateHasChanged happen
        // without waiting for the parent's handler to finish.
        PaymentTypeSelected.InvokeAsync(paymentType);
        StateHasChanged();
    }
}
