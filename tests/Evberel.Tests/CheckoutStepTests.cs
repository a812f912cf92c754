/*
 * Checks that CheckoutStepService, handed step handlers in any order, moves from a given step to
 * the URL of the first later step whose ShouldLandOnPage answers true. Past the last step it is
 * expected to give "InvalidUrl".
 */
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Xunit;

namespace Evberel.Tests;

public class CheckoutStepTests
{
    /// <summary>
    /// Each fake fixes its step, URL and landing answer; UpdateStep does nothing, so only the step
    /// order and the takesShopper flag can drive the service.
    /// </summary>
    private sealed class FakeStep(CheckoutStep step, string url, bool takesShopper) : ICheckoutStep
    {
        public CheckoutStep Step => step;
        public string Url => url;
        public bool Disabled { get; set; }
        public string Label { get; set; }
        public bool HideStep { get; set; }
        public Task UpdateStep(CheckoutStep activeStep, CheckoutInfo checkoutInfo) => Task.CompletedTask;
        public Task<bool> ShouldLandOnPage() => Task.FromResult(takesShopper);
    }

    [Fact]
    public async Task Moving_on_lands_on_the_first_later_step_that_takes_the_shopper()
    {
        // Registered out of order, as the container may hand them over.
        var service = new CheckoutStepService(new ICheckoutStep[]
        {
            new FakeStep(CheckoutStep.Review, "/checkout/payment", true),
            new FakeStep(CheckoutStep.Waivers, "/checkout/guest-waivers", true),
            new FakeStep(CheckoutStep.Guests, "/checkout/guest-details", false),
            new FakeStep(CheckoutStep.Products, "/", false)
        }, null);

        // From Products, Guests answers false and is skipped, so the Waivers URL is expected.
        Assert.Equal("/checkout/guest-waivers", await service.GetCheckoutStepUrl(CheckoutStep.Products));
        Assert.Equal("/checkout/guest-waivers", await service.GetCheckoutStepUrl(CheckoutStep.Guests));
        // From Waivers, the next step is Review, whose URL is "/checkout/payment".
        Assert.Equal("/checkout/payment", await service.GetCheckoutStepUrl(CheckoutStep.Waivers));
        // Review is the last step, so there is no later step to land on and the service gives
        // "InvalidUrl".
        Assert.Equal("InvalidUrl", await service.GetCheckoutStepUrl(CheckoutStep.Review));
    }
}
