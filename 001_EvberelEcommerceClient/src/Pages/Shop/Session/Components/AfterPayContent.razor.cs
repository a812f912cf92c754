/*
 * Renders an Afterpay placement element for a price, driven by the Afterpay settings in the app's
 * bootstrap data. OnInitializedAsync loads those settings once. Until that finishes, or when
 * UseAfterpay is false, only the empty afterpay-holder div renders.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Pages.Shop.Session.Components;

public class AfterPayContent : ComponentBase
{
    [Inject] private BootstrapService _bootstrapService { get; set; }
    [Inject] private IStringLocalizer<AfterPayContent> _localizer { get; set; }

    [Parameter] public decimal ProductPrice { get; set; }
    [Parameter] public bool CheckValidRange { get; set; }
    [Parameter] public string AfterpaySize { get; set; }

    private AfterpayConfiguration _afterpayConfiguration;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "afterpay-holder");
        if (_afterpayConfiguration != null && _afterpayConfiguration.UseAfterpay)
        {
            builder.OpenElement(2, "afterpay-placement");
            builder.AddAttribute(3, "class", "afterpay-placement");
            // The locale is fixed, while the currency comes from the configuration.
            builder.AddAttribute(4, "data-locale", "en_NZ");
            builder.AddAttribute(5, "data-currency", _afterpayConfiguration.Currency);
            builder.AddAttribute(6, "data-amount", ProductPrice);
            // The size falls back to "md" when AfterpaySize is null or empty.
            builder.AddAttribute(7, "data-size", String.IsNullOrEmpty(AfterpaySize) ? "md" : AfterpaySize);
            // Without CheckValidRange the value is null, and Blazor drops an element attribute
            // whose value is null, so data-min and data-max are left out entirely.
            builder.AddAttribute(8, "data-min", CheckValidRange ? (object)_afterpayConfiguration.AfterpayMinimumAmount : null);
            builder.AddAttribute(9, "data-max", CheckValidRange ? (object)_afterpayConfiguration.AfterpayMaximumAmount : null);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // The settings are awaited from BootstrapService's lazy wrapper. ComponentBase renders
        // again after this method completes, which picks up the loaded configuration.
        var bootstrap = await _bootstrapService.BootstrapInfoWrapper.LazyGet();

        _afterpayConfiguration = bootstrap.AfterpayConfiguration;
        await base.OnInitializedAsync();
    }
}
