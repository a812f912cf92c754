using Evberel.Ecommerce.ViewModel.Shared.Models;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Models;

/// <summary>
/// One step of the checkout stepper. UpdateStep refreshes Label, Disabled and HideStep for the
/// active step and the current cart; ShouldLandOnPage tells whether the shopper should be sent to
/// this step's Url when moving forward.
/// </summary>
public interface ICheckoutStep
{
    CheckoutStep Step { get; }
    string Url { get; }
    bool Disabled { get; set; }
    string Label { get; set; }
    bool HideStep { get; set; }

    Task UpdateStep(CheckoutStep activeStep, CheckoutInfo checkoutInfo);

    Task<bool> ShouldLandOnPage();
}
