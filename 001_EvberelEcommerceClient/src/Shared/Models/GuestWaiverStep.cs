/*
 * Checkout step for guest waivers that implements ICheckoutStep. UpdateStep sets its localized
 * label and hides the step unless the basket has waivers or the user is already on the waiver
 * step. ShouldLandOnPage queries the waiver API for guests who still need to sign.
 */
using Evberel.Ecommerce.Client.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Models;

public class GuestWaiverStep : ICheckoutStep
{
    private readonly ICheckoutWaiverApi _checkoutWaiverApi;
    private readonly IStringLocalizer<SharedLocalization> _sharedLocalizer;

    public CheckoutStep Step => CheckoutStep.Waivers;
    public string Url => "/checkout/guest-waivers";
    public bool Disabled { get; set; }
    public string Label { get; set; }
    public bool HideStep { get; set; }

    public GuestWaiverStep(ICheckoutWaiverApi checkoutWaiverApi, IStringLocalizer<SharedLocalization> sharedLocalizer)
    {
        _checkoutWaiverApi = checkoutWaiverApi;
        _sharedLocalizer = sharedLocalizer;
    }

    public async Task UpdateStep(CheckoutStep activeStep, CheckoutInfo checkoutInfo)
    {
        Label = _sharedLocalizer["Waivers"];

        //Only display this step if they are currently on the step or if there are waivers required for the basket
        if (!(checkoutInfo?.BasketInfo?.HasWaivers ?? false) && activeStep != CheckoutStep.Waivers)
        {
            HideStep = true;
        }
        else
        {
            HideStep = false;
        }
    }

    public async Task<bool> ShouldLandOnPage()
    {
        //Check if any guests need to sign waivers

        var response = await _checkoutWaiverApi.GetCheckoutWaivers();
        // A null response gives false, so the waiver page is not picked when nothing comes back.
        return response != null && response.HasWaiversToSign;
    }
}
