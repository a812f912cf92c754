/*
 * Drives the shop's checkout in a browser with Playwright, from the basket to payment, the
 * confirmation and the account's order, and checks totals and payment outcomes against figures
 * read from the fixture's shop data. ToPaymentAsync builds the shared starting point for all tests
 * but the guest one: the payer signed in, a $35 return trip, optionally one extra, and the browser
 * left on /checkout/payment. Expected amounts are formatted by Money so they read like the page's
 * dollar text. The guest test builds its own basket. Between two payment attempts it posts to a
 * test-only billing endpoint keyed by the visitor cookie, and after that the second attempt
 * reaches the confirmation.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// Review &amp; pay and the order confirmation: stored value, a card provider (which answers
/// unpaid), a visitor's guest checkout through online EFTPOS, and a promo code.
/// </summary>
[Collection(ShopCollection.Name)]
public class PaymentJobTests
{
    /// <summary>
    /// The data file's payer: a user with a stored-value balance and no orders.
    /// </summary>
    private const string PayerEmail = "olive.order@example.com";

    /// <summary>
    /// One fixture instance is shared by every test class in the ShopCollection collection. It
    /// supplies the shop data, the base URL, signing in and opening pages.
    /// </summary>
    private readonly ShopFixture _shop;

    public PaymentJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task A_signed_in_user_pays_in_full_with_stored_value_and_sees_the_confirmation_and_the_order()
    {
        // A shuttle trip and an extra, with a promo code.
        var extra = _shop.ShopData.GetProperty("checkout").GetProperty("extras")[0];
        // The first promo code in the data file. Its percentOff sets the expected discount here
        // and in the promo test.
        var promo = _shop.ShopData.GetProperty("promoCodes")[0];
        var page = await ToPaymentAsync(extra.GetProperty("name").GetString());
        // First throws if no user has PayerEmail, so the data file must hold this payer.
        var payer = _shop.ShopData.GetProperty("users").EnumerateArray().First(u => u.GetProperty("loginEmail").GetString() == PayerEmail);
        var balance = payer.GetProperty("storedValueBalance").GetDecimal();
        await page.GetByPlaceholder("Promo code").FillAsync(promo.GetProperty("code").GetString()!);
        await page.GetByRole(AriaRole.Button, new() { Name = "APPLY" }).ClickAsync();
        // 35 is the return trip that ToPaymentAsync always adds; the extra adds its defaultPrice.
        // Example: an extra of 10 gives a subtotal of 45, and 10 percent off gives Math.Round(4.5,
        // 2) = 4.50 and a total of 40.50.
        var subtotal = 35 + extra.GetProperty("defaultPrice").GetDecimal();
        var total = subtotal - Math.Round(subtotal * promo.GetProperty("percentOff").GetDecimal() / 100, 2);
        // The discounted total is checked before paying, so the stored-value amount typed below
        // matches what the page asks for.
        await Assertions.Expect(page.GetByText("TOTAL " + Money(total))).ToBeVisibleAsync();

        // Exact keeps this from matching the longer "PAY WITH Mountain Money" button text.
        await page.GetByText("Mountain Money", new() { Exact = true }).First.ClickAsync();
        // The invariant "0.00" format always writes a dot decimal separator, whatever the
        // machine's culture. Paying the whole total is what leaves nothing due later.
        await page.Locator(".stored-value-input__container input").FillAsync(total.ToString("0.00", CultureInfo.InvariantCulture));
        await page.GetByRole(AriaRole.Button, new() { Name = "PAY WITH Mountain Money" }).ClickAsync();
        // The shown balance must be the data file's balance less the total paid. Example: 100 -
        // 40.50 gives $59.50.
        await Assertions.Expect(page.GetByText("Balance " + Money(balance - total))).ToBeVisibleAsync();
        // The terms are ticked before every payment button in these tests.
        await page.GetByText("I accept the terms and conditions.").ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "PLACE ORDER" }).ClickAsync();

        // The order's reference is the confirmation's address.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/confirmation/EV-[0-9A-F]{8}$", RegexOptions.IgnoreCase));
        await Assertions.Expect(page.GetByText("Your order is confirmed.")).ToBeVisibleAsync();
        await Assertions.Expect(page.GetByText("Mountain Shuttle - Return trip")).ToBeVisibleAsync();
        // \s* allows any whitespace between the separate parts of the payments summary.
        // Regex.Escape keeps the $ and the dot of the amount literal.
        await Assertions.Expect(page.Locator("body")).ToContainTextAsync(new Regex(@"Payments\s*Mountain Money\s*" + Regex.Escape(Money(total)) + @"\s*Total Paid"));

        // The account's order holds every line at what was paid, and nothing is due.
        await page.GotoAsync("/account/overview/orders/" + page.Url.Split('/').Last());
        // The account order path above reuses the last URL segment, which is the EV- order
        // reference from the confirmation address. First is used because the extra's name may
        // appear more than once.
        await Assertions.Expect(page.GetByText(extra.GetProperty("name").GetString()!).First).ToBeVisibleAsync();
        await Assertions.Expect(page.Locator("body")).ToContainTextAsync(new Regex(@"Order Total\s*" + Regex.Escape(Money(total))));
        // A count of zero means no "Total Due" line is rendered at all.
        await Assertions.Expect(page.GetByText("Total Due")).ToHaveCountAsync(0);
        // Every test ends by having the fixture check the page for errors.
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_card_provider_answers_unpaid_and_the_page_says_so()
    {
        // No extra is taken, so the basket is just the $35 trip.
        var page = await ToPaymentAsync();
        await page.GetByText("Windcave Credit/Debit Card").ClickAsync();
        await page.GetByText("I accept the terms and conditions.").ClickAsync();
        // In this setup the card provider answers unpaid, so the page must stay on
        // /checkout/payment with the declined message rather than move on.
        await page.GetByRole(AriaRole.Button, new() { Name = "PAY NOW" }).ClickAsync();

        await Assertions.Expect(page.GetByText("Your payment was declined: no money was taken.").First).ToBeVisibleAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/payment$"));
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_visitor_with_only_extras_checks_out_as_a_guest_and_pays_by_online_EFTPOS()
    {
        // Extras belong to no guest: with the day pass removed, the basket has no guests, which
        // is when the sign-in options offer checking out as a guest.
        var extra = _shop.ShopData.GetProperty("checkout").GetProperty("extras")[0].GetProperty("name").GetString()!;
        // The pass's name is read now so its cart line can be found and removed later.
        var pass = CheckoutSteps.DayPass(_shop).Product.GetProperty("name").GetString()!;
        // The basket starts with one day pass. The extra is taken through the checkout steps, and
        // the flow stops at /signin because the visitor is not signed in.
        var page = await CheckoutSteps.AddDayPassesAsync(_shop, 1);
        await page.GetByRole(AriaRole.Button, new() { Name = "Checkout", Exact = true }).ClickAsync();
        await CheckoutSteps.TakeExtraAsync(page, extra);
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/signin$"));
        // The cart=true query brings the cart summary onto the page so the pass's line can be
        // reached.
        await page.GotoAsync("/?cart=true");
        var cart = page.Locator(".cart-summary");
        // The first icon button on the pass's line is clicked and the Confirm dialog accepted. The
        // next assertion proves the line is gone.
        await cart.Locator(".cart-summary-line", new() { HasText = pass }).Locator("button.icon-button").First.ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Confirm", Exact = true }).ClickAsync();
        await Assertions.Expect(cart.Locator(".cart-summary-line", new() { HasText = pass })).ToHaveCountAsync(0);
        await page.GetByRole(AriaRole.Button, new() { Name = "Checkout", Exact = true }).ClickAsync();
        // With no guests left, the sign-in options include the guest "Check out" button, which
        // must lead straight to payment.
        await page.GetByRole(AriaRole.Button, new() { Name = "Check out", Exact = true }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/payment$"));

        // The buyer's details and the terms, then the bank's page answers unpaid.
        foreach (var (label, value) in new[] { ("First Name", "Vera"), ("Last Name", "Visitor"), ("Email Address", "vera@example.com"), ("Confirm Email Address", "vera@example.com") })
            await page.Locator(".input", new() { HasTextRegex = new Regex("^" + label) }).Locator("input").FillAsync(value);
        // The detail fields above are found by label regexes anchored with ^, so "Email Address"
        // does not also match "Confirm Email Address".
        await page.GetByText("I accept the terms and conditions.").ClickAsync();
        await page.GetByText("Online EFTPOS", new() { Exact = true }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "PAY NOW" }).ClickAsync();
        // The first attempt must be declined, which shows the endpoint below is what changes the
        // outcome.
        await Assertions.Expect(page.GetByText("Your payment was declined: no money was taken.").First).ToBeVisibleAsync();

        // First throws if the browser holds no evberel.visitor cookie. Its value is what keys the
        // test-only endpoint to this visitor.
        var visitor = (await page.Context.CookiesAsync()).First(c => c.Name == "evberel.visitor").Value;
        // page.APIRequest shares the browser context's cookies. The same PAY NOW button is then
        // pressed again and must reach the confirmation.
        await page.APIRequest.PostAsync(_shop.BaseUrl + "/test-only/billing/pays/" + visitor);
        await page.GetByRole(AriaRole.Button, new() { Name = "PAY NOW" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/confirmation/EV-[0-9A-F]{8}$", RegexOptions.IgnoreCase));
        // Exact requires the extra's full name as a separate text, not just part of another line.
        await Assertions.Expect(page.GetByText(extra, new() { Exact = true })).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_valid_promo_code_lowers_the_total_and_an_unknown_one_changes_nothing()
    {
        // The promo test starts from the $35 trip with no extra.
        var page = await ToPaymentAsync();
        var promo = _shop.ShopData.GetProperty("promoCodes")[0];
        // An unknown code is tried first; it must show an error and leave the total at $35.00.
        await page.GetByPlaceholder("Promo code").FillAsync("NO-SUCH-CODE");
        await page.GetByRole(AriaRole.Button, new() { Name = "APPLY" }).ClickAsync();
        await Assertions.Expect(page.GetByText("That promo code is not valid.")).ToBeVisibleAsync();
        await Assertions.Expect(page.GetByText("TOTAL " + Money(35))).ToBeVisibleAsync();

        await page.GetByPlaceholder("Promo code").FillAsync(promo.GetProperty("code").GetString()!);
        await page.GetByRole(AriaRole.Button, new() { Name = "APPLY" }).ClickAsync();
        // Example: a percentOff of 20 gives 35 - Math.Round(7.00, 2) = 28.00, shown as "TOTAL
        // $28.00".
        var total = 35 - Math.Round(35 * promo.GetProperty("percentOff").GetDecimal() / 100, 2);
        await Assertions.Expect(page.GetByText("TOTAL " + Money(total))).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    /// <summary>
    /// Signs in as the payer, buys them a return shuttle trip ($35), takes one of the extras offered
    /// (or none) and goes through the guest details to the payment page.
    /// </summary>
    private async Task<IPage> ToPaymentAsync(string extra = null)
    {
        // Signs in and lands on product 5, which the summary above describes as the shuttle
        // product.
        var page = await _shop.SignInAsync(PayerEmail, "/shop/product/5");
        await page.GetByText("Return trip", new() { Exact = true }).First.ClickAsync();
        // The first person select is set to the payer's own "(me)" option, so the trip belongs to
        // the signed-in user.
        await page.Locator("select").First.SelectOptionAsync(new SelectOptionValue { Label = "Olive Order (me)" });
        await page.GetByRole(AriaRole.Button, new() { Name = "Add To Cart" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Checkout", Exact = true }).ClickAsync();
        // "No Thanks" skips the extras offer; otherwise CheckoutSteps takes the named extra.
        if (extra == null)
            await page.GetByRole(AriaRole.Button, new() { Name = "No Thanks" }).ClickAsync();
        else
            await CheckoutSteps.TakeExtraAsync(page, extra);
        // Next moves past the guest details step. The URL check guarantees callers always start on
        // the payment page.
        await page.GetByRole(AriaRole.Button, new() { Name = "Next" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/payment$"));
        return page;
    }

    /// <summary>
    /// The invariant culture fixes the comma and dot. Example: 1234.5 gives "$1,234.50" and 35
    /// gives "$35.00".
    /// </summary>
    private static string Money(decimal amount) => amount.ToString("$#,##0.00", CultureInfo.InvariantCulture);
}
