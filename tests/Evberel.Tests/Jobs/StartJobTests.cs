/*
 * Loads the home page, a content page, the storybook and an unknown address in the running
 * program, and checks what they render against the content part of the shop data. Slot finds the
 * components placed in a slot by component name, and Name turns a product id into its name. Each
 * test ends with the fixture's error check on the page.
 */
using System.Text.Json;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The program starts in the browser, hosted by the stub server: the home page, a content page and
/// the storybook, each through the running program.
/// </summary>
[Collection(ShopCollection.Name)]
public class StartJobTests
{
    private readonly ShopFixture _shop;

    public StartJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task Home_page_shows_the_header_the_hero_banner_and_the_product_sets()
    {
        var content = _shop.ShopData.GetProperty("content");
        var slots = content.GetProperty("slots").EnumerateArray().ToList();
        // The first HeroBanner component's model names the product whose name the banner must
        // contain.
        var heroProductId = Slot(slots, "HeroBanner")[0].GetProperty("model").GetProperty("ProductId").GetInt32();
        var navigationLinks = Slot(slots, "TUICNavigation")[0].GetProperty("model").GetProperty("Navigational")
            .EnumerateArray().Select(n => n.GetProperty("Text").GetString()).ToList();
        // Single throws unless the home layout holds exactly one "Tabbed Products" component.
        var productSets = content.GetProperty("layouts").GetProperty("home").EnumerateArray()
            .Single(c => c.GetProperty("name").GetString() == "Tabbed Products").GetProperty("model");
        var landingCategory = productSets.GetProperty("LandingPageCategory").GetInt32();
        var products = _shop.ShopData.GetProperty("products").EnumerateArray().ToList();

        var page = await _shop.OpenAsync("/");

        var header = page.Locator(".navigation").First;
        foreach (var link in navigationLinks)
            await Assertions.Expect(header.GetByRole(AriaRole.Link, new() { Name = link }).First).ToBeVisibleAsync();
        await Assertions.Expect(page.Locator(".hero-banner").First).ToContainTextAsync(Name(products, heroProductId));
        var sets = page.Locator("#tabbed-products");
        // Every product in the landing category must be named in the tabbed products. Products
        // without that category are not checked either way.
        foreach (var product in products.Where(p => p.GetProperty("categories").EnumerateArray().Any(c => c.GetProperty("id").GetInt32() == landingCategory)))
            await Assertions.Expect(sets).ToContainTextAsync(product.GetProperty("name").GetString()!);
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task Content_page_shows_its_placed_components()
    {
        // Takes the first layout other than home; its key is also the content page's path segment.
        var layout = _shop.ShopData.GetProperty("content").GetProperty("layouts").EnumerateObject()
            .First(l => l.Name != "home");

        var page = await _shop.OpenAsync("/shop/content/" + layout.Name);
        var placed = page.Locator(".trader-layout");

        foreach (var placement in layout.Value.EnumerateArray())
        {
            var model = placement.GetProperty("model");
            // Only these three component kinds are checked; any other placement is passed over.
            switch (placement.GetProperty("name").GetString())
            {
                case "Markup Content":
                    // The expected heading is the markdown's first line with leading '#' and
                    // spaces trimmed. Example: "## Our story\n..." gives "Our story".
                    var heading = model.GetProperty("Markdown").GetString()!.Split('\n')[0].TrimStart('#', ' ');
                    await Assertions.Expect(placed.GetByRole(AriaRole.Heading, new() { Name = heading })).ToBeVisibleAsync();
                    break;
                case "FAQ":
                    foreach (var item in model.GetProperty("FAQItems").EnumerateArray())
                        await Assertions.Expect(placed.GetByText(item.GetProperty("Title").GetString()!)).ToBeVisibleAsync();
                    break;
                case "Image Banner":
                    // The image's src must equal the model's Image string exactly.
                    await Assertions.Expect(placed.Locator($"img[src='{model.GetProperty("Image").GetString()}']")).ToBeVisibleAsync();
                    break;
            }
        }
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task Storybook_shows_the_components_and_opens_a_modal()
    {
        var page = await _shop.OpenAsync("/storybook");

        await Assertions.Expect(page.GetByText("Story Book").First).ToBeVisibleAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Open Info Modal" }).ClickAsync();

        var modal = page.Locator(".evberel-modal");
        await Assertions.Expect(modal).ToBeVisibleAsync();
        // The modal must contain its sample body text as well as be visible.
        await Assertions.Expect(modal).ToContainTextAsync("Tempus vitae");
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task An_address_that_no_page_has_says_there_is_nothing_there()
    {
        var page = await _shop.OpenAsync("/no/such/page");

        // An address with no route must show the program's nothing-here message, not an error.
        await Assertions.Expect(page.GetByText("Sorry, there's nothing at this address.")).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    /// <summary>
    /// A slot matches when its scope contains "." + component + ",", so a type's short name must be
    /// followed by a comma. "HeroBanner" therefore does not match "HeroBannerX". Single throws on
    /// no match or more than one.
    /// </summary>
    private static List<JsonElement> Slot(List<JsonElement> slots, string component) =>
        slots.Single(s => s.GetProperty("scope").GetString()!.Contains("." + component + ","))
            .GetProperty("components").EnumerateArray().ToList();

    /// <summary>
    /// Single throws if the id matches no product or more than one.
    /// </summary>
    private static string Name(List<JsonElement> products, int id) =>
        products.Single(p => p.GetProperty("id").GetInt32() == id).GetProperty("name").GetString()!;
}
