/*
 * Drives the signed-in account payment pages in a browser through the shared ShopFixture: the
 * stored value balance and history, a stored value top-up, paying a payment plan instalment and
 * moving an instalment to a new card. Some expected values come from the fixture's ShopData JSON,
 * such as a user's storedValueHistory, and others are literals that must match the data file.
 * Before a test expects a payment to succeed, it posts to /test-only/billing/pays/{email}. Until
 * that post, Pay Now reports the payment as unsuccessful.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The account's payments: stored value and its history, payment plan instalments, paying them and
/// moving them to a new card. Paying and the card change change data, so each uses its own user of the
/// data file (paula.payments, carl.card).
/// </summary>
[Collection(ShopCollection.Name)]
public class AccountPaymentJobTests
{
    /// <summary>
    /// Shared fixture for the xUnit collection; it supplies ShopData, BaseUrl and the helpers that
    /// open and sign in pages.
    /// </summary>
    private readonly ShopFixture _shop;

    public AccountPaymentJobTests(ShopFixture shop) => _shop = shop;

    /// <summary>
    /// Finds a user in the data file's users array by loginEmail; First throws if no user matches,
    /// so a wrong email fails the test at once.
    /// </summary>
    private JsonElement User(string email) =>
        _shop.ShopData.GetProperty("users").EnumerateArray().First(u => u.GetProperty("loginEmail").GetString() == email);

    [Fact]
    public async Task Stored_value_shows_the_balance_and_history_and_top_up_goes_to_the_review_page()
    {
        var page = await _shop.SignInAsync("tess.tester@example.com", "/account/payments/storedvalue");
        await Assertions.Expect(page.GetByText("$250.00")).ToBeVisibleAsync();
        // Every history entry's location must appear in some table row; HasText matches a
        // substring, and an empty history makes this loop check nothing.
        foreach (var entry in User("tess.tester@example.com").GetProperty("storedValueHistory").EnumerateArray())
            await Assertions.Expect(page.Locator("table tr", new() { HasText = entry.GetProperty("location").GetString() })).ToBeVisibleAsync();
        // The online order is shown as a negative amount in its own row.
        await Assertions.Expect(page.Locator("table tr", new() { HasText = "Online order" })).ToContainTextAsync("-$162.00");

        await page.GetByRole(AriaRole.Button, new() { Name = "Top Up" }).ClickAsync();
        // The pattern is anchored with $, so any further path segment after storedvalue fails the
        // check.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/account/review/storedvalue$"));
        await Assertions.Expect(page.GetByText("Add Mountain Money")).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_top_up_paid_through_a_card_provider_reaches_the_account_confirmation()
    {
        const string email = "tina.topup@example.com";
        var page = await _shop.SignInAsync(email, "/account/review/storedvalue");
        // The request goes through the page's context, with that context's cookies, before the
        // form is filled; its response is not checked.
        await page.APIRequest.PostAsync(_shop.BaseUrl + "/test-only/billing/pays/" + email);

        var amount = page.Locator("input").First;
        await amount.FillAsync("25");
        // Tab moves focus off the amount field, so the typed amount is taken before a payment
        // option is picked.
        await amount.PressAsync("Tab");
        await page.Locator("input[type=radio]").First.CheckAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Complete Payment" }).ClickAsync();

        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/account/confirmation/"));
        await Assertions.Expect(page.GetByText("Your top-up was successful for $25.00")).ToBeVisibleAsync();
        await page.GotoAsync("/account/payments/storedvalue");
        // After the 25 top-up the balance reads $35.00, so the literal assumes the data file
        // starts this user at $10.00 (10 + 25 = 35); First is used because the text can match more
        // than once.
        await Assertions.Expect(page.GetByText("$35.00").First).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task Pay_now_fails_while_billing_answers_unpaid_and_marks_the_instalment_paid_once_it_pays()
    {
        const string email = "paula.payments@example.com";
        var page = await _shop.SignInAsync(email, "/account/payments/paymentplans");
        // The locator is resolved again by each assertion, so later counts reflect the page after
        // the reload and after the filter change.
        var rows = page.Locator("table tr", new() { HasText = "Season Pass - Youth" });
        // The status filter starts on Pending: the instalments after the deposit.
        await Assertions.Expect(rows).ToHaveCountAsync(3);
        // The first pending row is the instalment that both payment attempts select.
        await Assertions.Expect(rows.First).ToContainTextAsync("$199.75");

        await rows.First.Locator("input[type=checkbox]").CheckAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Pay Now" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Confirm" }).ClickAsync();
        await Assertions.Expect(page.GetByText("The following payments were unsuccessful:")).ToBeVisibleAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Close" }).ClickAsync();
        // Nothing was paid: the page as the server now answers it still lists all three.
        await page.ReloadAsync();
        // Reloading makes the count come from fresh server data, not from what the failed dialog
        // left on the page.
        await Assertions.Expect(rows).ToHaveCountAsync(3);

        // The test's own call makes the billing stand-in take this user's charges.
        await page.APIRequest.PostAsync(_shop.BaseUrl + "/test-only/billing/pays/" + email);
        await rows.First.Locator("input[type=checkbox]").CheckAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Pay Now" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Confirm" }).ClickAsync();
        await Assertions.Expect(page.GetByText("Process Complete")).ToBeVisibleAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Close" }).ClickAsync();

        // Switching the filter to Paid should show 2 rows: the deposit plus the instalment paid
        // just above.
        await page.Locator(".input", new() { HasText = "Status" }).Locator("select").SelectOptionAsync("Paid");
        await Assertions.Expect(rows).ToHaveCountAsync(2);
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task Change_card_reviews_the_selected_instalments_and_moves_them_to_the_new_card()
    {
        const string email = "carl.card@example.com";
        var page = await _shop.SignInAsync(email, "/account/payments/paymentplans");
        // The pays call comes before any selection, so the card change can complete on the first
        // try.
        await page.APIRequest.PostAsync(_shop.BaseUrl + "/test-only/billing/pays/" + email);
        // Last picks the final Season Pass row, and only that instalment is selected.
        await page.Locator("table tr", new() { HasText = "Season Pass - Youth" }).Last.Locator("input[type=checkbox]").CheckAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Change Card" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/account/review/cardchange$"));
        // The review page lists exactly the one instalment that was ticked.
        await Assertions.Expect(page.Locator("table tr", new() { HasText = "Season Pass - Youth" })).ToHaveCountAsync(1);

        // The card provider asks for the card in its own form.
        await page.Locator("input[type=radio]").First.CheckAsync();
        await page.Locator("#firstName").FillAsync("Paula");
        await page.Locator("#lastName").FillAsync("Payments");
        // The third visible input is taken as the card number field, so the order of the
        // provider's visible inputs matters.
        await page.Locator("input:visible").Nth(2).FillAsync("4111111111111111");
        await page.Locator("input[maxlength='4']").FillAsync("123");
        // A month already past is refused; the offered years start at this one.
        var lastMonth = DateTime.Today.AddMonths(-1);
        // The refused-month check runs only when last month is in this year; on any day in
        // January, AddMonths(-1) gives December of the previous year, which is not offered, so the
        // check is skipped.
        if (lastMonth.Year == DateTime.Today.Year)
        {
            // The month is selected by its unpadded number, for example "3" for March.
            await page.Locator("select:visible").Nth(0).SelectOptionAsync(lastMonth.Month.ToString());
            await page.Locator("select:visible").Nth(1).SelectOptionAsync(lastMonth.Year.ToString());
            await page.GetByRole(AriaRole.Button, new() { Name = "Next" }).ClickAsync();
            await Assertions.Expect(page.GetByText("Expiry date must be in the future.")).ToBeVisibleAsync();
        }
        await page.Locator("select:visible").Nth(0).SelectOptionAsync("12");
        // December 2030 must be among the offered years for this selection to succeed.
        await page.Locator("select:visible").Nth(1).SelectOptionAsync("2030");
        await page.GetByRole(AriaRole.Button, new() { Name = "Next" }).ClickAsync();
        await Assertions.Expect(page.GetByText("The selected Payment Plans have been successfully updated.")).ToBeVisibleAsync();
        // The moved instalment now shows the new card's leading digits.
        await Assertions.Expect(page.Locator("table tr", new() { HasText = "Season Pass - Youth" }).Last).ToContainTextAsync("411111");
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
