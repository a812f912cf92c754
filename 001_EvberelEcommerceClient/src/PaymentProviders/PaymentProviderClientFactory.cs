/*
 * Selects payment provider clients from every registered IPaymentProviderClient: either one client
 * by payment type, or an ordered list of the enabled ones narrowed by optional filters.
 */
using Evberel.Core.Constants;
using System.Collections.Generic;
using System.Linq;

namespace Evberel.Ecommerce.Client.PaymentProviders
{
    public class PaymentProviderClientFactory
    {
        private readonly IEnumerable<IPaymentProviderClient> _paymentProviderClients;

        public PaymentProviderClientFactory(IEnumerable<IPaymentProviderClient> paymentProviderClients)
        {
            _paymentProviderClients = paymentProviderClients;
        }

        /// <summary>
        /// Returns the first client registered with the type, or null when none is registered.
        /// </summary>
        public IPaymentProviderClient PaymentProvider(PaymentType paymentType) =>
            _paymentProviderClients.FirstOrDefault(c => c.PaymentType == paymentType);

        /// <summary>
        /// Each true flag adds a further filter, so the results meet all chosen conditions
        /// together. Sorting is by DisplayOrder, and OrderBy is stable, so ties such as two
        /// providers at 3 keep their registration order.
        /// </summary>
        public List<IPaymentProviderClient> EnabledPaymentProviders(bool onlyCreditCardProviders = false, bool storedValueEnabled = false, bool paymentPlanCardChangeEnabled = false)
        {
            var providers = _paymentProviderClients.Where(c => c.IsEnabled);

            if (onlyCreditCardProviders)
                providers = providers.Where(c => c.PaymentProviderType == PaymentProviderType.CreditCard);

            if (storedValueEnabled)
                providers = providers.Where(c => c.AllowStoredValueTopUp);

            if (paymentPlanCardChangeEnabled)
                providers = providers.Where(c => c.AllowPaymentPlanCardCapture);

            return providers.OrderBy(c => c.DisplayOrder).ToList();
        }

        /// <summary>
        /// True only when at least two enabled credit-card providers remain, for example when
        /// Windcave and TriCardDog are both enabled.
        /// </summary>
        public bool MultipleCreditCardProvidersEnabled =>
            EnabledPaymentProviders(onlyCreditCardProviders: true).Count > 1;
    }
}
