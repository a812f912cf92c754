/*
 * Checkout step for guest details that implements ICheckoutStep. UpdateStep sets its localized
 * label and disables the step unless the basket reports guests. ShouldLandOnPage asks the cart
 * service whether the guest details step should be shown.
 */
using Evberel.Ecommerce.Client.Localization;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Models;

public class GuestDetailStep : ICheckoutStep
{
    private readonly CartService _cartService;
    private readonly IStringLocalizer<SharedLocalization> _sharedLocalizer;

    public CheckoutStep Step => CheckoutStep.Guests;
    public string Url => "/checkout/guest-details";
    public bool Disabled { get; set; }
    public string Label { get; set; }
    public bool HideStep { get; set; }

    public GuestDetailStep(CartService cartService, IStringLocalizer<SharedLocalization> sharedLocalizer)
    {
        _cartService = cartService;
        _sharedLocalizer = sharedLocalizer;
    }

    /// <summary>
    /// Nothing here is awaited, so the label and disabled state are set before the returned task
    /// completes.
    /// </summary>
    public async Task UpdateStep(CheckoutStep activeStep, CheckoutInfo checkoutInfo)
    {
        Label = _sharedLocalizer["Guest Details"];
        // A null checkoutInfo or BasketInfo falls back to true, so the step stays disabled until
        // guest data is known.
        Disabled = !checkoutInfo?.BasketInfo?.HasGuests ?? true;
    }

    public async Task<bool> ShouldLandOnPage()
    {
        var cartInfo = await _cartService.GetCart();
        // A missing cart gives false, so the guest page is not chosen as a landing page.
        return cartInfo != null && cartInfo.ShowGuestDetailsStep;
    }
}
