using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// Claiming a guest's profile by web code: an unknown code is refused; the guest proves the email on
/// their profile with the verification code the stand-in keeps instead of mailing it, signs up with
/// another email and arrives signed in as a new user.
/// </summary>
[Collection(ShopCollection.Name)]
public class ClaimProfileJobTests
{
    private readonly ShopFixture _shop;

    public ClaimProfileJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task A_guest_claims_their_profile_by_web_code_and_verification_code_and_arrives_signed_in()
    {
        // The data file's guest kept for this test: claiming turns them into a user.
        var guest = _shop.ShopData.GetProperty("guests").EnumerateArray().Select(g => g.GetProperty("profile"))
            .Single(p => p.GetProperty("guestReference").GetString() == "G-3201");
        var page = await _shop.OpenAsync("/claimprofile");
        var webCode = page.Locator(".claim-profile__body input").First;

        await webCode.FillAsync("NO-SUCH-CODE");
        await webCode.PressAsync("Enter");
        await Assertions.Expect(page.GetByText("We could not find a profile")).ToBeVisibleAsync();

        await webCode.FillAsync(guest.GetProperty("activePassCode").GetString()!);
        await webCode.PressAsync("Enter");
        await page.GetByRole(AriaRole.Checkbox).CheckAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Claim" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Use another email" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Send", Exact = true }).ClickAsync();

        var codeInput = page.GetByPlaceholder("Enter the verification code");
        var verify = page.GetByRole(AriaRole.Button, new() { Name = "Verify" });
        await codeInput.FillAsync("wrong");
        await verify.ClickAsync();
        await Assertions.Expect(page.GetByText("Verification code is wrong")).ToBeVisibleAsync();

        // The code that would have been mailed is read where the stand-in keeps it.
        var mail = await (await page.APIRequest.GetAsync("/mail/verification-codes")).TextAsync();
        var code = Regex.Match(mail, $@"guest {guest.GetProperty("coreGuestId").GetInt32()}\s+code (\d+)").Groups[1].Value;
        await codeInput.FillAsync(code);
        await verify.ClickAsync();

        // The sign-up for another email asks for the new login email.
        await page.WaitForURLAsync(new Regex("/oauth2/v2.0/authorize"));
        await page.GetByLabel("Email address").FillAsync("casey.claimed@example.com");
        await page.GetByRole(AriaRole.Button, new() { Name = "Create account" }).ClickAsync();

        await Assertions.Expect(page).ToHaveURLAsync(_shop.BaseUrl + "/");
        await page.Locator("button.navigation__button").ClickAsync();
        await Assertions.Expect(page.GetByRole(AriaRole.Button, new() { Name = "Sign Out" })).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
