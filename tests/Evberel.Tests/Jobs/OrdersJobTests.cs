/*
 * Browser tests of the test user's orders: history paging, an order's details, rescheduling a
 * reservation, purchased products filtered by status, and vouchers switched between active and
 * past. The user is the first one in the data file. Expected references, events and times come
 * from that data, which the reschedule test walks to choose its target session. Two tests reload
 * after changing a filter to check that the page's address still holds the filter.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The test user's orders, an order's details, rescheduling a reservation, purchased products and
/// vouchers. Only the reschedule changes data: a reservation that no other test reads.
/// </summary>
[Collection(ShopCollection.Name)]
public class OrdersJobTests
{
    private readonly ShopFixture _shop;

    public OrdersJobTests(ShopFixture shop) => _shop = shop;

    /// <summary>
    /// The first user of the data file, the one all these tests sign in as.
    /// </summary>
    private JsonElement User => _shop.ShopData.GetProperty("users")[0];

    [Fact]
    public async Task The_order_history_pages_and_opens_an_order_with_its_payment_plan()
    {
        // Ten orders to a page: the user's few are all on the first.
        var page = await SignInAsync("/account/overview/orders?page=2");
        // A second page is empty, so the empty-state text shows.
        await Assertions.Expect(page.GetByText("There are no orders for you to review.")).ToBeVisibleAsync();

        await page.GotoAsync("/account/overview/orders?page=1");
        // Every order reference of the user must be a visible link on the first page.
        foreach (var order in User.GetProperty("orders").EnumerateArray())
            await Assertions.Expect(page.GetByRole(AriaRole.Link, new() { Name = order.GetProperty("reference").GetString() })).ToBeVisibleAsync();

        await page.GetByRole(AriaRole.Link, new() { Name = "EV-100088" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/account/overview/orders/EV-100088$"));
        await Assertions.Expect(page.GetByText("Season Pass - Adult").First).ToBeVisibleAsync();
        // The order's details include its Payment Plans section.
        await Assertions.Expect(page.GetByText("Payment Plans")).ToBeVisibleAsync();
        // 1,299.00 and the 5.00 admin fee, less the deposit with the fee and one instalment.
        await Assertions.Expect(page.GetByText("$649.50").First).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_reservation_moves_to_another_session_and_the_order_shows_the_new_time()
    {
        var order = User.GetProperty("orders").EnumerateArray().First(o => o.GetProperty("reference").GetString() == "EV-100101");
        // The order's first line that has reservations; its first reservation names the event
        // being moved.
        var line = order.GetProperty("lines").EnumerateArray().First(l => l.TryGetProperty("reservations", out _));
        // Every product's events in one list; products without an events property add none.
        var events = _shop.ShopData.GetProperty("products").EnumerateArray().SelectMany(p => p.TryGetProperty("events", out var e) ? e.EnumerateArray() : Enumerable.Empty<JsonElement>()).ToList();
        var current = events.First(e => e.GetProperty("id").GetInt32() == line.GetProperty("reservations")[0].GetProperty("eventId").GetInt32());
        // The target is the first event of the same core product on a different day offset. The
        // day is today plus that offset, so the sessions move with the current date.
        var target = events.First(e => e.GetProperty("coreProductId").GetInt32() == current.GetProperty("coreProductId").GetInt32()
            && e.GetProperty("dayOffset").GetInt32() != current.GetProperty("dayOffset").GetInt32());
        var day = DateTime.Today.AddDays(target.GetProperty("dayOffset").GetInt32());

        var page = await SignInAsync($"/account/overview/orders/EV-100101/reservations/{line.GetProperty("lineId").GetString()}");
        await page.GetByRole(AriaRole.Button, new() { Name = "Reschedule", Exact = true }).First.ClickAsync();
        // A full session is offered but cannot be chosen.
        await Assertions.Expect(page.GetByRole(AriaRole.Button, new() { Name = "Sold Out" }).First).ToBeDisabledAsync();
        // The date picker's input takes yyyy-MM-dd; only the visible one is filled.
        await page.Locator(".event-date-selector input[type=date] >> visible=true").FillAsync(day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        // The session button's name carries the date with any one non-digit separator. Day 5 of
        // month 03, for example, matches " 5/03/" followed by the year.
        await page.GetByRole(AriaRole.Button, new() { NameRegex = new Regex($@" {day.Day}\D{day:MM}\D{day:yyyy}") }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Reschedule", Exact = true }).Last.ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Confirm" }).ClickAsync();
        // The case is ignored because the reference may come back in different case in the
        // confirmation address.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/confirmation/EV-100101$", RegexOptions.IgnoreCase));
        await Assertions.Expect(page.GetByText("Your Reservation has successfully been rescheduled")).ToBeVisibleAsync();

        await page.GotoAsync("/account/overview/orders/EV-100101");
        // The target's time, such as "09:30", is added to the day. h:mm:ss then gives "9:30:00",
        // with the hour written in 12-hour form and no AM or PM marker.
        var time = day.Add(TimeSpan.Parse(target.GetProperty("time").GetString()!, CultureInfo.InvariantCulture));
        await Assertions.Expect(page.GetByText("on " + time.ToString("d/MM/yyyy h:mm:ss", CultureInfo.InvariantCulture)).First).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task Purchased_products_are_filtered_by_status_and_show_their_reservations()
    {
        var page = await SignInAsync("/account/overview/products");
        var season = page.Locator("table tr", new() { HasText = "Season Pass - Adult" });
        // The season pass row shows that it is paid in instalments.
        await Assertions.Expect(season).ToContainTextAsync("Installments");
        // The lesson's reschedule button opens its reservations, which list the morning session.
        await page.Locator("table tr", new() { HasText = "Beginner Ski Lesson" }).Locator(".reschedule-button button").ClickAsync();
        await Assertions.Expect(page.GetByText("Reservations for Beginner Ski Lesson - Group lesson").First).ToBeVisibleAsync();
        await Assertions.Expect(page.GetByText("Morning session").First).ToBeVisibleAsync();

        // Unavailable products show the expired day pass and leave out the season pass, which is
        // still available.
        await page.GetByRole(AriaRole.Combobox, new() { Name = "Show" }).SelectOptionAsync("Unavailable products");
        await Assertions.Expect(page.Locator("table tr", new() { HasText = "Day Lift Pass - Adult" })).ToContainTextAsync("Expired");
        await Assertions.Expect(season).ToHaveCountAsync(0);

        // Opened afresh, the address's filter still decides the list.
        await page.ReloadAsync();
        await Assertions.Expect(page.Locator("table tr", new() { HasText = "Day Lift Pass - Adult" })).ToContainTextAsync("Expired");
        await Assertions.Expect(season).ToHaveCountAsync(0);
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task Vouchers_switch_between_active_and_past()
    {
        var page = await SignInAsync("/account/overview/vouchers");
        // Active vouchers are shown first; the redeemed one is absent until Past Vouchers is
        // chosen.
        await Assertions.Expect(page.GetByText("HOTCHOC-4821").First).ToBeVisibleAsync();
        await Assertions.Expect(page.GetByText("WELCOME-5")).ToHaveCountAsync(0);

        await page.GetByRole(AriaRole.Radio, new() { Name = "Past Vouchers" }).CheckAsync();
        // Past vouchers are listed with their state, Redeemed or Expired.
        await Assertions.Expect(page.Locator("table tr", new() { HasText = "WELCOME-5" })).ToContainTextAsync("Redeemed");
        await Assertions.Expect(page.Locator("table tr", new() { HasText = "SPRING-241" })).ToContainTextAsync("Expired");
        await Assertions.Expect(page.GetByText("HOTCHOC-4821")).ToHaveCountAsync(0);

        // Opened afresh, the address's list is shown.
        await page.ReloadAsync();
        await Assertions.Expect(page.Locator("table tr", new() { HasText = "WELCOME-5" })).ToContainTextAsync("Redeemed");

        // Switching back brings the active voucher again.
        await page.GetByRole(AriaRole.Radio, new() { Name = "Active Vouchers" }).CheckAsync();
        await Assertions.Expect(page.GetByText("HOTCHOC-4821").First).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    /// <summary>
    /// Every test here signs in as the first user of the data file, straight to the path given.
    /// </summary>
    private Task<IPage> SignInAsync(string path) => _shop.SignInAsync(User.GetProperty("loginEmail").GetString()!, path);
}
