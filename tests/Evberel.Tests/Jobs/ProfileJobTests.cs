using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The signed-in user's profile: a change saved on /account/profile, and the additional details a
/// user whose profile lacks a mandatory one is sent to after signing in. Each uses its own user of
/// the data file.
/// </summary>
[Collection(ShopCollection.Name)]
public class ProfileJobTests
{
    private readonly ShopFixture _shop;

    public ProfileJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task A_saved_profile_change_survives_a_reload_and_a_blank_first_name_saves_nothing()
    {
        var page = await _shop.SignInAsync("petra.profile@example.com", "/account/profile");
        var phone = page.Locator("input[name='Phone Number']");
        var gender = page.Locator(".input", new() { HasText = "Gender" }).Locator("select");
        var save = page.GetByRole(AriaRole.Button, new() { Name = "Save Changes" });
        await Assertions.Expect(gender).ToHaveValueAsync("Female");

        await phone.FillAsync("021 555 0299");
        await gender.SelectOptionAsync("Another gender");
        await save.ClickAsync();
        await Assertions.Expect(page.GetByText("Your changes have been saved successfully.")).ToBeVisibleAsync();
        await page.ReloadAsync();
        await Assertions.Expect(phone).ToHaveValueAsync("021 555 0299");
        await Assertions.Expect(gender).ToHaveValueAsync("Another gender");

        await page.Locator("input[name='First Name']").FillAsync("");
        await phone.FillAsync("021 555 0300");
        await save.ClickAsync();
        await Assertions.Expect(page.GetByText("Please enter a valid first name")).ToBeVisibleAsync();
        await page.ReloadAsync();
        await Assertions.Expect(page.Locator("input[name='First Name']")).ToHaveValueAsync("Petra");
        await Assertions.Expect(phone).ToHaveValueAsync("021 555 0299");

        // A photo in a format the image library does not know is refused with the format message.
        await page.GetByRole(AriaRole.Button, new() { Name = "Upload Photo" }).ClickAsync();
        await page.Locator("#fileInput").SetInputFilesAsync(new FilePayload { Name = "photo.heic", MimeType = "image/heic", Buffer = "not a picture"u8.ToArray() });
        await Assertions.Expect(page.GetByText("Current file type: image/heic")).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_user_lacking_a_mandatory_detail_completes_it_after_signing_in()
    {
        var page = await _shop.SignInAsync("nora.newcomer@example.com", "/");
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/additionaldetails$"));

        var dateOfBirth = page.Locator(".input", new() { HasText = "Date of Birth" }).Locator("input");
        await dateOfBirth.FillAsync("1995-05-12");
        await dateOfBirth.PressAsync("Tab");
        await page.GetByRole(AriaRole.Button, new() { Name = "Save Changes" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(_shop.BaseUrl + "/");

        // The server holds the completed profile: the page has nothing left to ask.
        await page.GotoAsync("/additionaldetails");
        await Assertions.Expect(page.GetByText("All required fields have been filled out.")).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
