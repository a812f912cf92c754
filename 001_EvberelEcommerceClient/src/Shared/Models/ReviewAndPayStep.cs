/*
 * Checkout step for review and payment that implements ICheckoutStep, with a fixed localized
 * label.
 */
using Evberel.Ecommerce.Client.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Models;

public class ReviewAndPayStep : ICheckoutStep
{
    private readonly IStringLocalizer<SharedLocalization> _sharedLocalizer;

    public CheckoutStep Step => CheckoutStep.Review;
    public string Url => "/checkout/payment";
    /// <summary>
    /// Disabled and HideStep are never set in this class, so they keep their default of false.
    /// </summary>
    public bool Disabled { get; set; }
    public string Label { get; set; }
    public bool HideStep { get; set; }

    public ReviewAndPayStep(IStringLocalizer<SharedLocalization> sharedLocalizer)
    {
        _sharedLocalizer = sharedLocalizer;
    }

    public async Task UpdateStep(CheckoutStep activeStep, CheckoutInfo checkoutInfo)
    {
        Label = _sharedLocalizer["Review & Pay"];
    }

    public async Task<bool> ShouldLandOnPage()
    {
        // This step is always a valid landing page, unlike ProductsStep, which never is.
        return true;
    }
}
