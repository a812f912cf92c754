using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// The change-password page sends the browser once to the sign-in service's change-password policy,
/// which comes back to the profile. No server here answers the tenant's address, so the test
/// catches the browser's request to it.
/// </summary>
[Collection(ShopCollection.Name)]
public class ChangePasswordJobTests
{
    private readonly ShopFixture _shop;

    public ChangePasswordJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task Change_password_goes_to_the_policy_and_returns_to_the_profile()
    {
        var b2c = _shop.ShopData.GetProperty("settings").GetProperty("azureADB2CConfiguration");
        var page = await _shop.OpenAsync("/");
        var requests = new List<string>();
        await page.RouteAsync($"https://{b2c.GetProperty("tenant").GetString()}/**", async route =>
        {
            requests.Add(route.Request.Url);
            await route.FulfillAsync(new() { Status = 200, ContentType = "text/html", Body = "<p>policy</p>" });
        });

        await page.GotoAsync("/account/change-password");

        await Assertions.Expect(page.GetByText("policy", new() { Exact = true })).ToBeVisibleAsync();
        var url = Assert.Single(requests);
        Assert.Contains($"/{b2c.GetProperty("domain").GetString()}/oauth2/v2.0/authorize?", url);
        Assert.Contains("&p=" + b2c.GetProperty("changePasswordPolicyId").GetString() + "&", url);
        Assert.EndsWith($"&redirect_uri={_shop.BaseUrl}/account/profile", url);
    }
}
