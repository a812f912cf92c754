// Stand-in for the billing service behind the four payment providers (TriCardDog, Windcave, Afterpay, Worldline online EFTPOS) and the account's "Pay now": every charge answers unpaid, unless a job test has asked it to answer paid.
using System.Collections.Concurrent;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    /// <summary>
    /// The holders (a user's email or a visitor's id) whose charges a job test asked to be paid;
    /// only the test-only address PaymentApi maps adds to it.
    /// </summary>
    private readonly ConcurrentDictionary<string, bool> _billingPaysFor = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Test only: makes the billing service take every later charge of this holder.
    /// </summary>
    public void BillingPaysFor(string holder) => _billingPaysFor[holder ?? ""] = true;

    /// <summary>
    /// Charges a holder (a user's email or a visitor's id) an amount through the billing service:
    /// false (unpaid) unless a job test asked it to pay for this holder; the payment's reference
    /// when paid.
    /// </summary>
    public bool TryCharge(string holder, decimal amount, out string reference)
    {
        reference = null;
        if (amount <= 0 || !AcceptsCard(holder))
            return false;
        reference = "BIL-" + Guid.NewGuid().ToString("N")[..10].ToUpperInvariant();
        return true;
    }

    /// <summary>
    /// Whether the billing service takes a card of this holder (a charge, or a card kept for later
    /// charges): only when a job test asked it to pay for them.
    /// </summary>
    public bool AcceptsCard(string holder) => holder != null && _billingPaysFor.ContainsKey(holder);
}
