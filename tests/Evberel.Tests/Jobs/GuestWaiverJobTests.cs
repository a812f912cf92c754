using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// Signing a waiver from the link in a signing request: the data file's user kept for this test sends
/// the request from the account's waivers page, and the guest signs through the link the stand-in keeps
/// instead of mailing it.
/// </summary>
[Collection(ShopCollection.Name)]
public class GuestWaiverJobTests
{
    private readonly ShopFixture _shop;

    public GuestWaiverJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task A_guest_signs_a_waiver_through_its_link_and_an_unknown_link_is_refused()
    {
        var holder = await _shop.SignInAsync("gil.guestlink@example.com", "/account/overview/waivers");
        await holder.Locator(".waiver-table tr", new() { HasText = "Morgan Mountain" }).GetByRole(AriaRole.Button, new() { Name = "Send Link" }).ClickAsync();
        await holder.GetByRole(AriaRole.Button, new() { Name = "Confirm", Exact = true }).ClickAsync();
        await Assertions.Expect(holder.GetByText("Waiver signing request sent")).ToBeVisibleAsync();

        // The link that would have been mailed is read where the stand-in keeps it.
        var mail = await (await holder.APIRequest.GetAsync("/mail/waivers")).TextAsync();
        var link = Regex.Match(mail, @"waiver 521\s+sign at \S+(/sign-guest-waiver\?token=\w+)").Groups[1].Value;
        var guest = await _shop.OpenAsync(link);
        await guest.GetByRole(AriaRole.Button, new() { Name = "Read and Sign Now" }).ClickAsync();
        await guest.Locator(".input", new() { HasTextRegex = new Regex("^Signer Full Name") }).Locator("input").FillAsync("Morgan Mountain");
        await guest.Locator(".input", new() { HasText = "Signer Email Address" }).Locator("input").FillAsync("morgan.mountain@example.com");
        await guest.Locator(".input", new() { HasText = "Enter signer full name to confirm" }).Locator("input").FillAsync("Morgan Mountain");
        await guest.GetByRole(AriaRole.Button, new() { Name = "Confirm", Exact = true }).ClickAsync();
        await Assertions.Expect(guest.GetByText("Thank you for signing the waiver")).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(guest);

        // The holder now finds it signed.
        await holder.ReloadAsync();
        await Assertions.Expect(holder.Locator("table.order-table tr", new() { HasText = "Morgan Mountain" })).ToContainTextAsync("Review");

        await guest.GotoAsync("/sign-guest-waiver?token=no-such-token");
        await Assertions.Expect(guest.Locator(".text-danger", new() { HasText = "This waiver link is not valid." })).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(guest);
    }
}
