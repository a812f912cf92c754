using System.Globalization;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The product page for a visitor who is not signed in: choose a ticket, add it to the cart and
/// find it, with its price, in the basket slide-out.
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
        var price = variant.GetProperty("price").GetDecimal().ToString("N2", CultureInfo.InvariantCulture);

        var page = await ProductSteps.AddMembershipAsync(_shop);

        var cart = page.Locator(".cart-summary");
        await Assertions.Expect(cart).ToContainTextAsync($"{product.GetProperty("name").GetString()} - {variant.GetProperty("name").GetString()}");
        await Assertions.Expect(cart).ToContainTextAsync("$" + price);
        await Assertions.Expect(cart).ToContainTextAsync(new System.Text.RegularExpressions.Regex(@"Total\s*\$" + System.Text.RegularExpressions.Regex.Escape(price)));
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
