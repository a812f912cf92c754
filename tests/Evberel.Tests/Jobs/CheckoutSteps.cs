using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Playwright;

namespace Evberel.Tests.Jobs;

/// <summary>
/// Steps that more than one checkout job test takes.
/// </summary>
public static class CheckoutSteps
{
    /// <summary>
    /// The data file's buyer for checkout tests: a user with friends and family of their own.
    /// </summary>
    public const string BuyerEmail = "chris.checkout@example.com";

    /// <summary>
    /// The product whose lines ask questions and a waiver (the Day Lift Pass) and that variant.
    /// </summary>
    public static (JsonElement Product, JsonElement Variant) DayPass(ShopFixture shop)
    {
        var coreProduct = shop.ShopData.GetProperty("checkout").GetProperty("coreProducts").EnumerateArray()
            .First(c => c.TryGetProperty("waiverTemplateId", out _)).GetProperty("coreProductId").GetInt32();
        var product = shop.ShopData.GetProperty("products").EnumerateArray()
            .First(p => p.GetProperty("variants").EnumerateArray().Any(v => v.GetProperty("coreProductId").GetInt32() == coreProduct));
        return (product, product.GetProperty("variants").EnumerateArray().First(v => v.GetProperty("coreProductId").GetInt32() == coreProduct));
    }

    /// <summary>
    /// Adds the day pass for a date three days on, for as many new people; the basket slide-out then opens.
    /// </summary>
    public static async Task<IPage> AddDayPassesAsync(ShopFixture shop, int people)
    {
        var (product, variant) = DayPass(shop);
        var page = await shop.OpenAsync($"/shop/product/{product.GetProperty("id").GetInt32()}");
        await page.GetByText(variant.GetProperty("name").GetString()!, new() { Exact = true }).First.ClickAsync();
        var date = page.GetByPlaceholder("d/mm/yyyy");
        await date.FillAsync(DateTime.Today.AddDays(3).ToString("d/MM/yyyy", CultureInfo.InvariantCulture));
        await date.PressAsync("Tab");
        for (var i = 0; i < people; i++)
            await page.GetByRole(AriaRole.Button, new() { Name = "Add a New Person" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Add To Cart" }).ClickAsync();
        await Assertions.Expect(page.Locator(".cart-summary .cart-summary-line")).ToHaveCountAsync(people);
        return page;
    }

    /// <summary>
    /// From the open slide-out: Checkout, no extras, and sign in on the sign-in options as the
    /// buyer, which comes back to the guest details.
    /// </summary>
    public static async Task SignInAtCheckoutAsync(IPage page)
    {
        await page.GetByRole(AriaRole.Button, new() { Name = "Checkout", Exact = true }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "No Thanks" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Sign In / Sign Up" }).ClickAsync();
        await page.GetByLabel("Email address").FillAsync(BuyerEmail);
        await page.GetByRole(AriaRole.Button, new() { Name = "Sign in" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/guest-details$"));
    }

    /// <summary>
    /// In the extras offered at Checkout: takes one of the extra and confirms.
    /// </summary>
    public static async Task TakeExtraAsync(IPage page, string extra)
    {
        var modal = page.Locator(".evberel-modal");
        await modal.Locator(".addon__container", new() { HasText = extra }).Locator(".quantity-editor__button--increment").ClickAsync();
        await modal.GetByRole(AriaRole.Button, new() { Name = "Confirm" }).ClickAsync();
    }

    /// <summary>
    /// On a guest details card: chooses who the guest is from the buyer's friends and family.
    /// </summary>
    public static Task ChooseGuestAsync(ILocator card, string name) =>
        card.Locator("select").First.SelectOptionAsync(new SelectOptionValue { Label = name });

    /// <summary>
    /// On a guest details card: answers the day pass's questions (a text and the first choice).
    /// </summary>
    public static async Task AnswerQuestionsAsync(ShopFixture shop, ILocator card)
    {
        var questions = shop.ShopData.GetProperty("checkout").GetProperty("questions");
        var text = questions[0].GetProperty("questionInputInfo").GetProperty("textQuestionInfos")[0].GetProperty("questionText").GetString();
        var choice = questions[1];
        await card.Locator(".input", new() { HasText = text }).Locator("input").FillAsync("021 555 0199");
        await card.Locator(".input", new() { HasText = choice.GetProperty("label").GetString() }).Locator("select")
            .SelectOptionAsync(new SelectOptionValue { Label = choice.GetProperty("questionInputInfo").GetProperty("selectQuestionInfo").GetProperty("options")[0].GetProperty("displayText").GetString() });
    }
}
