using System.Text.Json;
using Microsoft.Playwright;

namespace Evberel.Tests.Jobs;

/// <summary>
/// Steps that more than one job test takes on the product page.
/// </summary>
public static class ProductSteps
{
    /// <summary>
    /// The membership of the data file and its first variant.
    /// </summary>
    public static (JsonElement Product, JsonElement Variant) Membership(ShopFixture shop)
    {
        var product = shop.ShopData.GetProperty("products").EnumerateArray()
            .First(p => p.GetProperty("type").GetString() == "Membership");
        return (product, product.GetProperty("variants")[0]);
    }

    /// <summary>
    /// Opens the membership's product page and adds its first variant through the per-guest flow
    /// (a variant, no payment plan, one new guest); the basket slide-out then opens.
    /// </summary>
    public static async Task<IPage> AddMembershipAsync(ShopFixture shop)
    {
        var (product, variant) = Membership(shop);
        var page = await shop.OpenAsync($"/shop/product/{product.GetProperty("id").GetInt32()}");

        await page.GetByText(variant.GetProperty("name").GetString()!, new() { Exact = true }).First.ClickAsync();
        await page.GetByText("No", new() { Exact = true }).First.ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Add a New Person" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Add To Cart" }).ClickAsync();
        return page;
    }
}
