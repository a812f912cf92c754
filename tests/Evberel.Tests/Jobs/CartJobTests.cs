using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The basket slide-out's edits: a line added on the product page is removed again.
/// </summary>
[Collection(ShopCollection.Name)]
public class CartJobTests
{
    private readonly ShopFixture _shop;

    public CartJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task Removing_the_only_line_leaves_the_cart_empty()
    {
        var (product, variant) = ProductSteps.Membership(_shop);
        var page = await ProductSteps.AddMembershipAsync(_shop);

        var cart = page.Locator(".cart-summary");
        var line = cart.Locator(".cart-summary-line");
        await Assertions.Expect(line).ToContainTextAsync($"{product.GetProperty("name").GetString()} - {variant.GetProperty("name").GetString()}");

        await line.Locator("button.icon-button").First.ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Confirm", Exact = true }).ClickAsync();

        await Assertions.Expect(cart).ToContainTextAsync("Your cart is empty");
        await Assertions.Expect(line).ToHaveCountAsync(0);
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
