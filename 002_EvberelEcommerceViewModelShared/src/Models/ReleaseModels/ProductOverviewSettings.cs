/*
 * Groups the overview page's heading and help markdown, the guest selector title, and the guest
 * picker texts shown to visitors who are not signed in. It also holds a title and a subtext for
 * each of four steps: choosing the product type, options and add-ons, the guests, and adding to
 * the cart.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

/// <summary>
/// Texts of the product overview page and its selection steps (used as localizer keys).
/// </summary>
public class ProductOverviewSettings
{
    public string Heading { get; set; }
    public string HelpMarkdown { get; set; }
    public string GuestSelectorTitle { get; set; }
    public string NotLoggedInFriendsAndFamilyGuestPickerHeader { get; set; }
    public string NotLoggedInFriendsAndFamilyPickerInfoText { get; set; }

    public string SelectProductTypeStepTitle { get; set; }
    public string SelectProductTypeStepSubtext { get; set; }
    public string SelectOptionsAndAddonsStepTitle { get; set; }
    public string SelectOptionsAndAddonsStepSubtext { get; set; }
    public string SelectGuestsStepTitle { get; set; }
    public string SelectGuestsStepSubtext { get; set; }
    public string AddToCartStepTitle { get; set; }
    public string AddToCartStepSubtext { get; set; }
}
