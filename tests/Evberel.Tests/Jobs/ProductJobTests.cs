/*
 * Browser tests of the product page for a visitor who is not signed in. They add a membership, a
 * ticket with a start date, and two places on a lesson session to the cart. Products, names and
 * prices are picked from the fixture's ShopData, and the expected cart text is built from the same
 * JSON, so the checks follow the data file. Prices use N2 with the invariant culture. The last
 * test also navigates within the same page through Blazor.navigateTo.
 */
using System.Globalization;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The product page for a visitor who is not signed in: choose a ticket (or a lesson's session), add
/// it to the cart and find it, with its price and start date, in the basket slide-out, also after a
/// fresh load.
/// </summary>
[Collection(ShopCollection.Name)]
public class ProductJobTests
{
    private readonly ShopFixture _shop;

    public ProductJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task Product_page_adds_the_chosen_ticket_to_the_cart()
    {
        var (product, variant) = ProductSteps.Membership(_shop);
        // N2 with the invariant culture formats, for example, 1234.5 as "1,234.50", the form the
        // cart is expected to show.
        var price = variant.GetProperty("price").GetDecimal().ToString("N2", CultureInfo.InvariantCulture);

        var page = await ProductSteps.AddMembershipAsync(_shop);

        var cart = page.Locator(".cart-summary");
        await Assertions.Expect(cart).ToContainTextAsync($"{product.GetProperty("name").GetString()} - {variant.GetProperty("name").GetString()}");
        await Assertions.Expect(cart).ToContainTextAsync("$" + price);
        // \s* allows any spacing between "Total" and the amount, and Escape makes the dot literal;
        // the total must equal the one line's price.
        await Assertions.Expect(cart).ToContainTextAsync(new System.Text.RegularExpressions.Regex(@"Total\s*\$" + System.Text.RegularExpressions.Regex.Escape(price)));
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_ticket_for_a_chosen_date_stays_in_the_cart_when_a_page_is_loaded_afresh()
    {
        // Picks the first product with any variant whose askForStartDate is true; TryGetProperty
        // skips variants that lack the property.
        var product = _shop.ShopData.GetProperty("products").EnumerateArray()
            .First(p => p.GetProperty("variants").EnumerateArray().Any(v => v.TryGetProperty("askForStartDate", out var ask) && ask.GetBoolean()));
        // The second variant of that product is the one chosen and added.
        var variant = product.GetProperty("variants")[1];
        var path = $"/shop/product/{product.GetProperty("id").GetInt32()}";
        var date = DateTime.Today.AddDays(3);

        var page = await _shop.OpenAsync(path);
        await page.GetByText(variant.GetProperty("name").GetString()!, new() { Exact = true }).First.ClickAsync();
        var dateInput = page.GetByPlaceholder("d/mm/yyyy");
        // The date is typed without a leading zero on the day, for example the 5th of March
        // becomes 5/03/ followed by the year.
        await dateInput.FillAsync(date.ToString("d/MM/yyyy", CultureInfo.InvariantCulture));
        await dateInput.PressAsync("Tab");
        await page.GetByRole(AriaRole.Button, new() { Name = "Add a New Person" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Add To Cart" }).ClickAsync();
        var line = $"{product.GetProperty("name").GetString()} - {variant.GetProperty("name").GetString()}";
        await Assertions.Expect(page.Locator(".cart-summary")).ToContainTextAsync(line);

        // The shell looks for a staff member assisting with a basket that has an order reference.
        await page.GotoAsync(path);
        var cart = page.Locator(".cart-summary");
        await Assertions.Expect(cart).ToContainTextAsync(line);
        // The cart shows the day with two digits, so the same 5th of March reads 05/03/ followed
        // by the year.
        await Assertions.Expect(cart).ToContainTextAsync("Start Date: " + date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_lesson_place_on_a_session_with_places_is_added_at_its_tier_price()
    {
        var product = _shop.ShopData.GetProperty("products").EnumerateArray().First(p => p.GetProperty("type").GetString() == "Event");
        // The first sub-variant of the first variant is the place whose tier price is checked.
        var place = product.GetProperty("variants")[0].GetProperty("subVariants")[0];
        var sessions = product.GetProperty("events").EnumerateArray().ToList();
        // A session with room for the two places and for the one the reschedule test may move onto it.
        var tier = place.GetProperty("tierPrices").EnumerateArray().Last(t => sessions.Any(e => e.GetProperty("id").GetInt32() == t.GetProperty("eventId").GetInt32()
            && e.GetProperty("capacity").GetInt32() - e.GetProperty("sold").GetInt32() >= 3));
        var session = sessions.First(e => e.GetProperty("id").GetInt32() == tier.GetProperty("eventId").GetInt32());
        // Sessions are placed by dayOffset days from today, so the chosen day moves with the date
        // the test runs.
        var day = DateTime.Today.AddDays(session.GetProperty("dayOffset").GetInt32());

        var page = await _shop.OpenAsync($"/shop/product/{product.GetProperty("id").GetInt32()}");
        await page.Locator(".event-selection-summary-header button").ClickAsync();
        // Matches the day button by the abbreviated weekday in the current culture plus the day
        // number; \b stops a day of 1 from matching 12, and the match ignores case.
        await page.GetByRole(AriaRole.Button, new() { NameRegex = new System.Text.RegularExpressions.Regex($@"{day:ddd}\s*{day.Day}\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase) }).ClickAsync();
        // The other place first; the place chosen once two are wanted is priced for both.
        var otherPlace = product.GetProperty("variants")[0].GetProperty("subVariants")[1];
        // The sub-variant name is used directly as a regular expression, so characters with a
        // regex meaning in it would change the match.
        await page.GetByRole(AriaRole.Button, new() { NameRegex = new System.Text.RegularExpressions.Regex(otherPlace.GetProperty("name").GetString()!) }).ClickAsync();
        var quantity = page.Locator(".product-selector .quantity-editor__input");
        await quantity.FillAsync("2");
        // Tab leaves the quantity field so the quantity of 2 is applied before the place is
        // chosen.
        await quantity.PressAsync("Tab");
        await page.GetByRole(AriaRole.Button, new() { NameRegex = new System.Text.RegularExpressions.Regex(place.GetProperty("name").GetString()!) }).ClickAsync();
        // The expected price is twice the tier price, for example a tier of 45.00 gives $90.00.
        await Assertions.Expect(page.Locator(".product-selector")).ToContainTextAsync("$" + (2 * tier.GetProperty("price").GetDecimal()).ToString("N2", CultureInfo.InvariantCulture));
        await page.GetByRole(AriaRole.Button, new() { Name = "Add To Cart" }).ClickAsync();

        var cart = page.Locator(".cart-summary");
        await Assertions.Expect(cart).ToContainTextAsync($"{product.GetProperty("name").GetString()} - {product.GetProperty("variants")[0].GetProperty("name").GetString()}");
        await Assertions.Expect(cart).ToContainTextAsync($"{place.GetProperty("name").GetString()}: {session.GetProperty("description").GetString()}");
        // Here the cart's session date is expected without a leading zero on the day, unlike the
        // start date in the previous test.
        await Assertions.Expect(cart).ToContainTextAsync(day.ToString("d/MM/yyyy", CultureInfo.InvariantCulture));
        await Assertions.Expect(cart).ToContainTextAsync("$" + (2 * tier.GetProperty("price").GetDecimal()).ToString("N2", CultureInfo.InvariantCulture));

        // The same page moves on to a ticket product, with the shop's heading, then to a product that is not there.
        var ticket = _shop.ShopData.GetProperty("products").EnumerateArray().First(p => p.GetProperty("type").GetString() == "Standard");
        // Blazor.navigateTo changes the route inside the running app without a full reload.
        await page.EvaluateAsync($"Blazor.navigateTo('/shop/product/{ticket.GetProperty("id").GetInt32()}')");
        await Assertions.Expect(page.GetByText(_shop.ShopData.GetProperty("settings").GetProperty("productOverviewSettings").GetProperty("heading").GetString()!)).ToBeVisibleAsync();
        // A ticket product's page shows no "Add Tickets" text.
        await Assertions.Expect(page.GetByText("Add Tickets")).ToHaveCountAsync(0);
        // The test relies on product id 999 not being in the data file.
        await page.EvaluateAsync("Blazor.navigateTo('/shop/product/999')");
        await Assertions.Expect(page.GetByText("Oops! We can’t find that page")).ToBeVisibleAsync();
        // The ticket's name must be gone, so nothing from the previous product stays on the
        // not-found page.
        await Assertions.Expect(page.GetByText(ticket.GetProperty("name").GetString()!, new() { Exact = true })).ToHaveCountAsync(0);
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
