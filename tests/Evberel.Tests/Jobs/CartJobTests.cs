/*
 * Browser tests of the basket slide-out: removing a line, changing a line's start date or rental
 * package, and taking an extra during checkout. Products, variants, packages and extras come from
 * the fixture's data file, not from literals, so the tests follow whatever that file holds. Lines
 * are added through the shared ProductSteps and CheckoutSteps helpers or directly on a product
 * page. Each edit is then made through the line's own button and the modal it opens. The result is
 * read back from the .cart-summary text.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The basket slide-out's edits: a line added on the product page is removed again, its start date
/// or rental package changed, and an extra added on the way to checkout.
/// </summary>
[Collection(ShopCollection.Name)]
public class CartJobTests
{
    private readonly ShopFixture _shop;

    public CartJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task Removing_the_only_line_leaves_the_cart_empty()
    {
        // The membership product and variant that AddMembershipAsync puts in the cart; the line
        // must read "product name - variant name".
        var (product, variant) = ProductSteps.Membership(_shop);
        var page = await ProductSteps.AddMembershipAsync(_shop);

        var cart = page.Locator(".cart-summary");
        var line = cart.Locator(".cart-summary-line");
        await Assertions.Expect(line).ToContainTextAsync($"{product.GetProperty("name").GetString()} - {variant.GetProperty("name").GetString()}");

        // The line's first icon button is its remove button, and removal has to be confirmed.
        await line.Locator("button.icon-button").First.ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Confirm", Exact = true }).ClickAsync();

        await Assertions.Expect(cart).ToContainTextAsync("Your cart is empty");
        await Assertions.Expect(line).ToHaveCountAsync(0);
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_line_s_start_date_is_changed_and_an_extra_is_added_on_the_way_to_checkout()
    {
        // The first extra offered at checkout in the data file.
        var extra = _shop.ShopData.GetProperty("checkout").GetProperty("extras")[0].GetProperty("name").GetString()!;
        // Five days from today, so the new date is in the future.
        var date = DateTime.Today.AddDays(5);
        var page = await CheckoutSteps.AddDayPassesAsync(_shop, 1);
        var cart = page.Locator(".cart-summary");

        // The button sits in the line's div whose text starts with "Start Date:"; the anchored
        // regex keeps other details of the line from matching.
        await cart.Locator(".cart-summary-line div", new() { HasTextRegex = new Regex("^Start Date:") }).GetByRole(AriaRole.Button).ClickAsync();
        var modal = page.Locator(".evberel-modal");
        // The day is typed without a leading zero, while the cart shows it with one, so day 7 is
        // typed as "7/…" and shown as "07/…".
        await modal.Locator("input").FillAsync(date.ToString("d/MM/yyyy", CultureInfo.InvariantCulture));
        // Tab moves focus off the date field before Confirm is pressed.
        await modal.Locator("input").PressAsync("Tab");
        await modal.GetByRole(AriaRole.Button, new() { Name = "Confirm" }).ClickAsync();
        await Assertions.Expect(cart).ToContainTextAsync("Start Date: " + date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));

        // Checkout offers the extras once; one is taken.
        await page.GetByRole(AriaRole.Button, new() { Name = "Checkout", Exact = true }).ClickAsync();
        await CheckoutSteps.TakeExtraAsync(page, extra);
        // Taking the extra ends on the sign-in page, because the buyer is not signed in.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/signin$"));

        // The cart=true address reopens the slide-out. The extra and the changed date must both
        // still be in the basket.
        await page.GotoAsync("/?cart=true");
        await Assertions.Expect(cart).ToContainTextAsync(extra);
        await Assertions.Expect(cart).ToContainTextAsync("Start Date: " + date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_line_s_rental_package_is_changed()
    {
        // The first product whose first variant has rental packages. The test needs at least two
        // of them, since it indexes packages[0] and packages[1].
        var product = _shop.ShopData.GetProperty("products").EnumerateArray()
            .First(p => p.GetProperty("variants")[0].TryGetProperty("rentalPackages", out _));
        var variant = product.GetProperty("variants")[0];
        // The package names are the values of the rentalPackages object, in the order the data
        // file lists them.
        var packages = variant.GetProperty("rentalPackages").EnumerateObject().Select(p => p.Value.GetString()!).ToList();
        var page = await _shop.OpenAsync($"/shop/product/{product.GetProperty("id").GetInt32()}");
        await page.GetByText(variant.GetProperty("name").GetString()!, new() { Exact = true }).First.ClickAsync();
        // The select is found by an option it holds and set to the first package, so the cart
        // later has something to change from.
        await page.Locator("select", new() { HasText = packages[1] }).SelectOptionAsync(new SelectOptionValue { Label = packages[0] });
        await page.GetByRole(AriaRole.Button, new() { Name = "Add a New Person" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Add To Cart" }).ClickAsync();
        var cart = page.Locator(".cart-summary");
        await Assertions.Expect(cart).ToContainTextAsync("Rental Package: " + packages[0]);

        await cart.Locator(".cart-summary-line div", new() { HasTextRegex = new Regex("^Rental Package:") }).GetByRole(AriaRole.Button).ClickAsync();
        var modal = page.Locator(".evberel-modal");
        // In the modal the package changes to the second one, which the cart line must then show.
        await modal.Locator("select").SelectOptionAsync(new SelectOptionValue { Label = packages[1] });
        await modal.GetByRole(AriaRole.Button, new() { Name = "Confirm" }).ClickAsync();

        await Assertions.Expect(cart).ToContainTextAsync("Rental Package: " + packages[1]);
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
