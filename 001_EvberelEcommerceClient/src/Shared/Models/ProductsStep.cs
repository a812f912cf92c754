/*
 * Checkout step for product selection that implements ICheckoutStep and points at the site root.
 */
using Evberel.Ecommerce.Client.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Models;

public class ProductsStep : ICheckoutStep
{
    private readonly IStringLocalizer<SharedLocalization> _sharedLocalizer;

    public CheckoutStep Step => CheckoutStep.Products;
    public string Url => "/";
    public bool Disabled { get; set; }
    public string Label { get; set; }
    public bool HideStep { get; set; }


    public ProductsStep(IStringLocalizer<SharedLocalization> sharedLocalizer)
    {
        _sharedLocalizer = sharedLocalizer;
    }

    public async Task UpdateStep(CheckoutStep activeStep, CheckoutInfo checkoutInfo)
    {
        // The label reads "Who's Coming?" while this step is active and "Continue Shopping" from
        // any other step.
        Label = activeStep == Step ? _sharedLocalizer["Who's Coming?"] : _sharedLocalizer["Continue Shopping"];
    }

    public async Task<bool> ShouldLandOnPage()
    {
        // This step is never chosen as a landing page.
        return false;
    }
}
