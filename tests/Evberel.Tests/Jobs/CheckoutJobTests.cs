/*
 * Browser tests of checkout up to payment, starting from baskets built by ProductSteps and
 * CheckoutSteps and signing in as CheckoutSteps.BuyerEmail. One test walks the sign-in options,
 * the profile-claim link and the sign-in that returns to the guest details. The others assign
 * guests on the detail cards and fill in the questions through AnswerQuestionsAsync, with answer
 * text taken from ShopData. The last test signs the buyer's waiver and reaches the payment page.
 */
using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// Checkout up to payment: the sign-in options, the guest details of a signed-in buyer, and the
/// waivers the basket's guests need.
/// </summary>
[Collection(ShopCollection.Name)]
public class CheckoutJobTests
{
    private readonly ShopFixture _shop;

    public CheckoutJobTests(ShopFixture shop) => _shop = shop;

    [Fact]
    public async Task Sign_in_options_claim_a_profile_or_sign_in_and_come_back_to_the_guest_details()
    {
        // Starts from the page that ProductSteps.AddMembershipAsync leaves, with the membership
        // already in the cart.
        var page = await ProductSteps.AddMembershipAsync(_shop);
        // Exact keeps this from matching other buttons whose names contain "Checkout".
        await page.GetByRole(AriaRole.Button, new() { Name = "Checkout", Exact = true }).ClickAsync();
        // Declines the offered extras so the flow moves on to the sign-in options.
        await page.GetByRole(AriaRole.Button, new() { Name = "No Thanks" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/signin$"));

        // A basket with guests is not offered to a guest who does not sign in.
        await Assertions.Expect(page.GetByRole(AriaRole.Button, new() { Name = "Check out as Guest" })).ToHaveCountAsync(0);
        // The web code button leads to the profile-claim page, which the next lines check and then
        // leave with GoBack.
        await page.GetByRole(AriaRole.Button, new() { Name = "Enter Web code Card Number" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/claimprofile$"));

        await page.GoBackAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Sign In / Sign Up" }).ClickAsync();
        // Only the email is entered before Sign in; the flow then lands on the guest details.
        await page.GetByLabel("Email address").FillAsync(CheckoutSteps.BuyerEmail);
        await page.GetByRole(AriaRole.Button, new() { Name = "Sign in" }).ClickAsync();

        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/guest-details$"));
        // One detail card is expected for the single membership added.
        await Assertions.Expect(page.Locator(".guest-details-selector")).ToHaveCountAsync(1);
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task A_signed_in_buyer_assigns_themselves_and_a_friend_and_answers_their_questions()
    {
        // Two day passes give two guest detail cards, which the two Nth indexes below rely on.
        var page = await CheckoutSteps.AddDayPassesAsync(_shop, 2);
        await CheckoutSteps.SignInAtCheckoutAsync(page);
        var cards = page.Locator(".guest-details-selector");

        // The buyer's child is not of the adult ticket's age group.
        await Assertions.Expect(cards.First.Locator("option[disabled]")).ToHaveTextAsync("Kit Checkout");
        // The "(me)" label is how the buyer's own entry is picked from the select.
        await CheckoutSteps.ChooseGuestAsync(cards.Nth(0), "Chris Checkout (me)");
        await Assertions.Expect(cards.Nth(0)).ToContainTextAsync("Chris Checkout");
        await CheckoutSteps.ChooseGuestAsync(cards.Nth(1), "Morgan Mountain");
        await Assertions.Expect(cards.Nth(1)).ToContainTextAsync("Morgan Mountain");

        // A required answer left empty stops Review & Pay with the card's message.
        await page.GetByRole(AriaRole.Button, new() { Name = "Next" }).ClickAsync();
        await Assertions.Expect(page.GetByText("Please ensure you have answered all required questions.").First).ToBeVisibleAsync();
        // The URL is unchanged, which shows the empty answers kept the flow on guest details.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/guest-details$"));

        // Each card needs its own answers; both must be filled before Next can move on.
        await CheckoutSteps.AnswerQuestionsAsync(_shop, cards.Nth(0));
        await CheckoutSteps.AnswerQuestionsAsync(_shop, cards.Nth(1));
        await page.GetByRole(AriaRole.Button, new() { Name = "Next" }).ClickAsync();

        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/guest-waivers$"));
        await ShopFixture.ExpectNoErrorAsync(page);
    }

    [Fact]
    public async Task The_buyer_signs_their_waiver_and_goes_on_to_payment()
    {
        var page = await CheckoutSteps.AddDayPassesAsync(_shop, 1);
        await CheckoutSteps.SignInAtCheckoutAsync(page);
        var card = page.Locator(".guest-details-selector").First;
        await CheckoutSteps.ChooseGuestAsync(card, "Chris Checkout (me)");
        await Assertions.Expect(card).ToContainTextAsync("Chris Checkout");
        await CheckoutSteps.AnswerQuestionsAsync(_shop, card);
        await page.GetByRole(AriaRole.Button, new() { Name = "Next" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/guest-waivers$"));

        // The buyer's own waiver must be signed before payment: nothing to skip.
        await Assertions.Expect(page.GetByText("Waivers that you must sign")).ToBeVisibleAsync();
        // A count of 0 shows that no skip is offered while the buyer's own waiver is unsigned.
        await Assertions.Expect(page.GetByRole(AriaRole.Button, new() { Name = "Skip this step" })).ToHaveCountAsync(0);
        await page.GetByRole(AriaRole.Button, new() { Name = "Read and Sign Now" }).ClickAsync();
        var modal = page.Locator(".evberel-modal");
        // The modal's confirmation field needs the signer's full name before Confirm takes effect.
        await modal.Locator(".input", new() { HasText = "Enter signer full name to confirm" }).Locator("input").FillAsync("Chris Checkout");
        await modal.GetByRole(AriaRole.Button, new() { Name = "Confirm" }).ClickAsync();
        // Exact stops this from matching any other button whose name merely contains "Signed".
        await Assertions.Expect(page.GetByRole(AriaRole.Button, new() { Name = "Signed", Exact = true })).ToBeVisibleAsync();

        await page.GetByRole(AriaRole.Button, new() { Name = "Review and Pay" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/checkout/payment$"));
        // The basket summary lists the answers given, the typed one among them.
        await Assertions.Expect(page.GetByText("021 555 0199").First).ToBeVisibleAsync();
        await ShopFixture.ExpectNoErrorAsync(page);
    }
}
