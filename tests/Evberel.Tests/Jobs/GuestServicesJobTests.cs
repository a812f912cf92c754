/*
 * Browser tests of the staff guest services pages, run as the staff user of the data file. Orders
 * are searched by reference, one is opened and its confirmation resent, and an unknown reference
 * gets the page's own message. A visitor's cart is created in a separate page, found by the
 * reference that page shows, and opened for editing. The private SignInAsync also asserts that the
 * staff page was reached.
 */
using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// Guest services for the staff user of the data file: finding any user's order (or none) and
/// resending its confirmation, and finding a visitor's cart and opening it for editing.
/// </summary>
[Collection(ShopCollection.Name)]
public class GuestServicesJobTests
{
    private const string Staff = "sam.staff@example.com";

    private readonly ShopFixture _shop;

    public GuestServicesJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task Staff_find_an_order_by_reference_and_resend_its_confirmation()
    {
        // The reference of the second order of a known user; Single throws unless exactly one user
        // has that email.
        var reference = _shop.ShopData.GetProperty("users").EnumerateArray()
            .Single(u => u.GetProperty("loginEmail").GetString() == "tess.tester@example.com")
            .GetProperty("orders")[1].GetProperty("reference").GetString()!;
        var page = await SignInAsync("/guestservices/orders");

        // Typing one key at a time fires the input events that run the search as the reference is
        // typed.
        await page.GetByPlaceholder("Order Reference").PressSequentiallyAsync(reference);
        var link = page.GetByRole(AriaRole.Link, new() { Name = reference }).First;
        // Exactly one order link must be visible once the search has narrowed the list.
        await Assertions.Expect(page.Locator("a[href^='/guestservices/orders/']:visible")).ToHaveCountAsync(1);
        await link.ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Resend Confirmation" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Send Email" }).ClickAsync();

        await Assertions.Expect(page.GetByText("Order Confirmation Email Sent").First).ToBeVisibleAsync();
        // The staff user's name appears on the order after the confirmation is sent.
        await Assertions.Expect(page.GetByText("Sam Staff").First).ToBeVisibleAsync();

        // A reference no order has gets the page's own message.
        await page.GotoAsync("/guestservices/orders/EV-NOPE1");
        await Assertions.Expect(page.GetByText("No order has the reference EV-NOPE1.")).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task Staff_find_a_visitors_cart_and_open_it_for_editing()
    {
        var visitor = await ProductSteps.AddMembershipAsync(_shop);
        // The visitor's basket reference is cut out of the "Order Reference:" text by the EV-
        // pattern.
        var reference = Regex.Match(await visitor.GetByText("Order Reference:").First.InnerTextAsync(), @"EV-\w+").Value;
        var page = await SignInAsync("/guestservices/carts");

        // The list shown before the search answers is replaced, so the click waits for the answer.
        await page.RunAndWaitForResponseAsync(() => page.GetByPlaceholder("Order Reference").PressSequentiallyAsync(reference),
            r => r.Url.Contains("SearchGuestBaskets") && r.Request.PostData!.Contains(reference));
        // The row is found by its accessible name, which includes the reference.
        await page.GetByRole(AriaRole.Row, new() { Name = reference }).GetByRole(AriaRole.Button, new() { Name = "Edit Cart" }).ClickAsync();

        // Opening the cart for editing lands on the shop's home page.
        await Assertions.Expect(page).ToHaveURLAsync(_shop.BaseUrl + "/");
        await page.GotoAsync("/guestservices/carts");
        await page.GetByPlaceholder("Order Reference").PressSequentiallyAsync(reference);
        // After the edit, searching the same reference shows the staff user's first name against
        // the cart.
        await Assertions.Expect(page.GetByText("Sam", new() { Exact = true }).First).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    private async Task<IPage> SignInAsync(string path)
    {
        // A staff page the staff user cannot reach would fail this URL check rather than a later
        // locator.
        var page = await _shop.SignInAsync(Staff, path);
        await Assertions.Expect(page).ToHaveURLAsync(_shop.BaseUrl + path);
        return page;
    }
}
