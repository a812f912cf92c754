/*
 * Holds every registered checkout step, sorted once by Step number. It builds the list of visible
 * steps from fresh cart data and finds where to go after a given step. Both methods walk the steps
 * in ascending Step order.
 */
using Evberel.Ecommerce.Client.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System.Linq;

namespace Evberel.Ecommerce.Client.State.Services
{
    public class CheckoutStepService
    {
        private readonly List<ICheckoutStep> _checkoutSteps;
        private readonly CartService _cartService;

        public CheckoutStepService(IEnumerable<ICheckoutStep> checkoutSteps, CartService cartService)
        {
            _cartService = cartService;
            _checkoutSteps = checkoutSteps.OrderBy(cs => cs.Step).ToList();
        }

        /// <summary>
        /// Fetches the cart on every call. checkoutInfo may be null when the fetch fails, and it is
        /// still passed to each step. Each step is updated before its HideStep flag is read.
        /// </summary>
        public async Task<List<ICheckoutStep>> GetCheckoutSteps(CheckoutStep activeStep)
        {
            var resultSteps = new List<ICheckoutStep>();
            var checkoutInfo = await _cartService.GetCart();
            foreach (var checkoutStep in _checkoutSteps)
            {
                await checkoutStep.UpdateStep(activeStep, checkoutInfo);
                if (!checkoutStep.HideStep)
                {
                    resultSteps.Add(checkoutStep);
                }
            }

            return resultSteps;
        }

        /// <summary>
        /// Returns the Url of the first step after currentStep whose ShouldLandOnPage is true. If
        /// no step qualifies it returns the literal "InvalidUrl".
        /// </summary>
        public async Task<string> GetCheckoutStepUrl(CheckoutStep currentStep)
        {
            foreach (var checkoutStep in _checkoutSteps)
            {
                if (checkoutStep.Step > currentStep)
                {
                    if (await checkoutStep.ShouldLandOnPage())
                    {
                        return checkoutStep.Url;
                    }
                }
            }

            return "InvalidUrl";
        }
    }
}
