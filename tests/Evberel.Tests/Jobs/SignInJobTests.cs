/*
 * Follows a signed-out visitor on a content page through the header menu's sign-in form: a
 * rejected email, then a known one, back to the same page, then out again. The "Claim your
 * profile" text marks the signed-out state: present before sign-in and after sign-out, absent
 * while signed in.
 */
using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// Signing in through the sign-in stand-in's form from the header's menu, coming back to the page
/// asked for, and signing out again.
/// </summary>
[Collection(ShopCollection.Name)]
public class SignInJobTests
{
    private readonly ShopFixture _shop;

    public SignInJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task A_user_signs_in_from_the_header_comes_back_and_signs_out()
    {
        // The first user in the data file supplies a known email.
        var email = _shop.ShopData.GetProperty("users")[0].GetProperty("loginEmail").GetString()!;
        var page = await _shop.OpenAsync("/shop/content/about-us");
        var claimProfile = page.GetByText("Claim your profile").First;
        // First is used because the text may appear more than once; visible here means the visitor
        // starts signed out.
        await Assertions.Expect(claimProfile).ToBeVisibleAsync();

        await page.Locator("button.navigation__button").ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Sign In / Sign Up" }).ClickAsync();

        // An email the data file does not hold asks again.
        await page.GetByLabel("Email address").FillAsync("nobody@example.com");
        await page.GetByRole(AriaRole.Button, new() { Name = "Sign in" }).ClickAsync();
        // The form shows an alert containing "could not find" for an email the data file does not
        // hold.
        await Assertions.Expect(page.GetByRole(AriaRole.Alert)).ToContainTextAsync("could not find");

        await page.GetByLabel("Email address").FillAsync(email);
        await page.GetByRole(AriaRole.Button, new() { Name = "Sign in" }).ClickAsync();

        // After signing in the browser must be back on the about-us page that was open, not the
        // home page.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/shop/content/about-us$"));
        await Assertions.Expect(page.GetByText("Claim your profile")).ToHaveCountAsync(0);
        // Signing out goes through the same header menu button as signing in.
        await page.Locator("button.navigation__button").ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Sign Out" }).ClickAsync();

        await Assertions.Expect(page.GetByText("Claim your profile").First).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
