/*
 * Browser tests of the signed-in account pages: waivers, relationships, personal statistics and
 * the leaderboard. Each test gets a Playwright page from the shared shop fixture, already signed
 * in and opened at the account path it names. It acts through role, text and CSS locators, and
 * checks results with Playwright's retrying assertions, which wait until the page matches or time
 * out. Every test ends with the fixture's error check. The collection attribute makes xUnit give
 * these classes one fixture instance and keeps them from running in parallel with each other.
 */
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The account's waivers, friends and family, personal statistics and leaderboard for a signed-in
/// user. A test that changes data uses its own user of the data file.
/// </summary>
[Collection(ShopCollection.Name)]
public class AccountJobTests
{
    /// <summary>
    /// Shared by the whole collection; it supplies sign-in, the base address and the parsed data
    /// file.
    /// </summary>
    private readonly ShopFixture _shop;

    public AccountJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task A_signed_waiver_moves_to_signed_and_a_signing_request_needs_an_address()
    {
        // The empty-state text proves no waiver is signed yet, so the later move into the signed
        // table comes from this test's own signing.
        var page = await _shop.SignInAsync("wendy.waiver@example.com", "/account/overview/waivers");
        var unsigned = page.Locator(".waiver-table tr", new() { HasText = "Wendy Waiver" });
        await Assertions.Expect(page.GetByText("There are no signed waivers to display.")).ToBeVisibleAsync();

        await unsigned.GetByRole(AriaRole.Button, new() { Name = "Sign" }).ClickAsync();
        // The pad's box gives page coordinates for the stroke. BoundingBoxAsync returns null for
        // an element that is not visible, hence the null-forgiving operator.
        var pad = await page.Locator("canvas.signature-input__canvas").BoundingBoxAsync();
        await page.Mouse.MoveAsync(pad!.X + 20, pad.Y + 20);
        await page.Mouse.DownAsync();
        // Five steps send intermediate move events, so the canvas records a drawn line from
        // (20,20) to (120,60) inside the pad, not a single jump.
        await page.Mouse.MoveAsync(pad.X + 120, pad.Y + 60, new() { Steps = 5 });
        await page.Mouse.UpAsync();
        // Exact keeps the match to the button named only Confirm.
        await page.GetByRole(AriaRole.Button, new() { Name = "Confirm", Exact = true }).ClickAsync();
        await Assertions.Expect(page.GetByText("Waiver signed successfully")).ToBeVisibleAsync();
        // The count assertion retries, so it waits until the unsigned row has left the table.
        await Assertions.Expect(unsigned).ToHaveCountAsync(0);
        // The signed waiver shows up in the order table with a Review entry.
        await Assertions.Expect(page.Locator("table.order-table tr", new() { HasText = "Wendy Waiver" })).ToContainTextAsync("Review");

        // A signing request to another address: none typed is refused, a typed one is sent.
        await page.Locator(".waiver-table tr", new() { HasText = "Jamie Tester" }).GetByRole(AriaRole.Button, new() { Name = "Send Link" }).ClickAsync();
        // Choosing another address opens an empty email field. Confirming with it empty must give
        // the required-fields message before a typed address is accepted.
        await page.GetByText("Send to another email address").ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Confirm", Exact = true }).ClickAsync();
        await Assertions.Expect(page.GetByText("Please enter required fields")).ToBeVisibleAsync();
        await page.GetByPlaceholder("Enter email address to send link to waiver to").FillAsync("jamie@example.com");
        await page.GetByRole(AriaRole.Button, new() { Name = "Confirm", Exact = true }).ClickAsync();
        await Assertions.Expect(page.GetByText("Waiver signing request sent")).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_friend_is_added_by_web_code_kept_and_removed_and_an_unknown_code_is_refused()
    {
        // A user of its own, because the relationship is added and removed.
        var page = await _shop.SignInAsync("frank.friends@example.com", "/account/friends");
        // The modal background is the scope for the search, the select and the second Add New and
        // Remove buttons, which share their names with buttons on the page.
        var modal = page.Locator(".global-modal__background");
        var friend = page.Locator(".card", new() { HasText = "Alex Alpine" });
        await page.GetByRole(AriaRole.Button, new() { Name = "Add New" }).ClickAsync();

        var search = modal.GetByPlaceholder("Search Web code code");
        await search.FillAsync("NO-SUCH-CODE");
        // Enter submits the search. An unknown code must produce the refusal text and leave the
        // modal open for a second try.
        await search.PressAsync("Enter");
        await Assertions.Expect(page.GetByText("We are unable to link this pass")).ToBeVisibleAsync();
        await search.FillAsync("PASS-3002");
        await search.PressAsync("Enter");
        // The relationship type is chosen by its visible label.
        await modal.Locator("select").SelectOptionAsync(new SelectOptionValue { Label = "Friend" });
        await modal.GetByRole(AriaRole.Button, new() { Name = "Add New" }).ClickAsync();
        await Assertions.Expect(friend).ToContainTextAsync("Friend");

        // The reload lets Remove act on the card as the server returns it.
        await page.ReloadAsync();
        await friend.GetByRole(AriaRole.Button, new() { Name = "Remove" }).ClickAsync();
        await modal.GetByRole(AriaRole.Button, new() { Name = "Remove" }).ClickAsync();
        await Assertions.Expect(friend).ToHaveCountAsync(0);
        // After a second reload, the empty-state prompt shows that no relationship remains on the
        // server.
        await page.ReloadAsync();
        await Assertions.Expect(page.GetByText("Create a Relationship to share stats")).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task Personal_statistics_follow_the_period_and_the_resorts()
    {
        // The test user's days this season: 2,400 m today and 4,200 m at Coronet Peak, 3,100 m at The Remarkables.
        var page = await _shop.SignInAsync(_shop.ShopData.GetProperty("users")[0].GetProperty("loginEmail").GetString()!, "/account/statistics/personal");
        var vertical = page.Locator(".text-center", new() { HasText = "Vertical Meters" });
        // The whole season: 2,400 + 4,200 + 3,100 = 9,700.
        await Assertions.Expect(vertical).ToContainTextAsync("9,700");
        // The statistics chart must be registered with Chart.js under the canvas id
        // personalStatisticsChart.
        Assert.True(await page.EvaluateAsync<bool>("() => !!Chart.getChart('personalStatisticsChart')"));

        await page.GetByRole(AriaRole.Radio, new() { Name = "Last 7 Days" }).CheckAsync();
        // The last seven days leave out the 4,200 day: 2,400 + 3,100 = 5,500.
        await Assertions.Expect(vertical).ToContainTextAsync("5,500");
        await page.GetByRole(AriaRole.Checkbox, new() { Name = "The Remarkables" }).UncheckAsync();
        // Unticking The Remarkables removes its 3,100 and leaves 2,400.
        await Assertions.Expect(vertical).ToContainTextAsync("2,400");
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task Sharing_statistics_puts_the_user_on_the_leaderboard()
    {
        var page = await _shop.SignInAsync("lee.leader@example.com", "/account/statistics/leaderboard");
        await page.GetByRole(AriaRole.Button, new() { Name = "Share settings and view leaderboard" }).ClickAsync();

        // Once sharing is on, the user's own row appears with 6,000.
        await Assertions.Expect(page.Locator("table tr", new() { HasText = "Lee Leader" })).ToContainTextAsync("6,000");
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
