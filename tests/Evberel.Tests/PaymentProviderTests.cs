/*
 * Checks how PaymentProviderClientFactory chooses among registered payment clients, using
 * FakeProvider instances whose payment type, provider kind, display order and flags come from
 * constructor arguments. Only the factory's listing, filtering and lookup are exercised, so the
 * fakes' capture methods just throw.
 */
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Xunit;

namespace Evberel.Tests;

public class PaymentProviderTests
{
    /// <summary>
    /// Every property returns a constructor argument or a fixed value. The top-up and card-capture
    /// flags are off unless named.
    /// </summary>
    private sealed class FakeProvider(PaymentType type, PaymentProviderType providerType, int order, bool enabled, bool topUp = false, bool cardCapture = false) : IPaymentProviderClient
    {
        public int DisplayOrder => order;
        public PaymentType PaymentType => type;
        public PaymentProviderType PaymentProviderType => providerType;
        public string Description => type.ToString();
        public string AssistText => null;
        public bool IsEnabled => enabled;
        public bool BillingAddressRequired => false;
        public BillingAddressSettings BillingAddressSettings => null;
        public bool AllowStoredValueTopUp => topUp;
        public bool AllowPaymentPlanCardCapture => cardCapture;
        public decimal Surcharge => 0;
        public Task<PaymentResponse> CapturePayment(decimal amountToPay) => throw new NotSupportedException();
        public Task<PaymentResponse> CaptureAnonymousPayment(PayAnonymouslyRequest anonymousGuestOrderDetails, decimal amountToPay) => throw new NotSupportedException();
    }

    [Fact]
    public void Only_enabled_providers_are_offered_in_display_order_and_each_filter_narrows_them()
    {
        // Registered as the client's Program registers them: TriCardDog, Windcave, Afterpay, Worldline.
        var factory = new PaymentProviderClientFactory(new IPaymentProviderClient[]
        {
            new FakeProvider(PaymentType.TriCardDog, PaymentProviderType.CreditCard, 2, true, cardCapture: true),
            new FakeProvider(PaymentType.Windcave, PaymentProviderType.CreditCard, 1, true, topUp: true),
            new FakeProvider(PaymentType.Afterpay, PaymentProviderType.NonCreditCard, 3, false),
            new FakeProvider(PaymentType.WorldlineOnlineEftpos, PaymentProviderType.NonCreditCard, 3, true, topUp: true)
        });

        // The disabled provider is dropped, and the rest are sorted by DisplayOrder 1, 2, 3 rather
        // than kept in registration order.
        Assert.Equal(new[] { PaymentType.Windcave, PaymentType.TriCardDog, PaymentType.WorldlineOnlineEftpos },
            factory.EnabledPaymentProviders().Select(p => p.PaymentType));
        // Of the two enabled top-up providers, only the credit-card one remains under these
        // arguments.
        Assert.Equal(new[] { PaymentType.Windcave }, factory.EnabledPaymentProviders(true, true).Select(p => p.PaymentType));
        // With the third argument set, only the enabled credit-card provider that allows card
        // capture remains.
        Assert.Equal(new[] { PaymentType.TriCardDog }, factory.EnabledPaymentProviders(true, false, true).Select(p => p.PaymentType));
        // Two enabled credit-card providers make this true.
        Assert.True(factory.MultipleCreditCardProvidersEnabled);
        // Lookup by type returns a provider even when it is disabled.
        Assert.Equal(PaymentType.Afterpay, factory.PaymentProvider(PaymentType.Afterpay).PaymentType);
        // A type that was never registered gives null.
        Assert.Null(factory.PaymentProvider(PaymentType.StoredValue));
    }
}
