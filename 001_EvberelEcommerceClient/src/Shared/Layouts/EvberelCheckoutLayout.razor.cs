using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Shared.Layouts;

/// <summary>
/// Frame of a checkout page's content: the checkout stepper with the current step marked, the
/// basket total and, in guest services mode, the lead-guest picker, then the page itself.
/// </summary>
public partial class EvberelCheckoutLayout
{
    [Inject]
    private CheckoutStepService _checkoutStepService { get; set; }

    [Inject]
    private GuestServicesService _gsService { get; set; }

    [Inject]
    private IEvberelState _evberelState { get; set; }

    /// <summary>
    /// The step this page is.
    /// </summary>
    [Parameter]
    public CheckoutStep CheckoutStep { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    private List<ICheckoutStep> _checkoutSteps = new();

    /// <summary>
    /// The step the stepper was last built for, so that re-renders of the page do not reload it.
    /// </summary>
    private CheckoutStep? _loadedStep;

    private bool _leadGuestAvailable;

    /// <summary>
    /// Read from the basket state on each render, so it follows changes the page makes to the
    /// basket; null until the basket has loaded, which hides the total.
    /// </summary>
    private decimal? _basketTotal => _evberelState.Basket?.GetItem()?.Total;

    protected override async Task OnParametersSetAsync()
    {
        if (_loadedStep == CheckoutStep)
        {
            return;
        }

        _loadedStep = CheckoutStep;
        // Loading the steps also loads the cart, which refreshes the basket state read above.
        _checkoutSteps = await _checkoutStepService.GetCheckoutSteps(CheckoutStep);

        var guestServicesMode = await _gsService.GetGuestServiceModeState();
        _leadGuestAvailable = guestServicesMode?.Enabled == true;
    }
}
