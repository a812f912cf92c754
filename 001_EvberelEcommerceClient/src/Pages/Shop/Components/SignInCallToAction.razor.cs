/*
 * Shows a sign-in prompt for shoppers who are not logged in, explaining that logging in lets them
 * pick existing friends and family profiles. Its button sends them to login and back to the
 * current page. The header and info texts come from bootstrap settings loaded in
 * OnInitializedAsync. Until that load sets them, or when the settings leave them blank, the render
 * falls back to localized default strings. RedirectToLogin builds the return path from the current
 * URI and hands it to the login helper service.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class SignInCallToAction : ComponentBase
{
    private const string CssScope = "b-gzk6yf34jh";

    [Inject]
    private BootstrapService _bootstrapService { get; set; }

    [Inject]
    private ILoginHelperService _loginHelperService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IStringLocalizer<SignInCallToAction> _localizer { get; set; }

    /// <summary>
    /// Set from ProductOverviewSettings during initialization; null or whitespace means the
    /// localized header is shown instead.
    /// </summary>
    private string _notLoggedInFriendAndFamilyHeaderText { get; set; }

    private string _notLoggedInFriendAndFamilyInfoText { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sign-in-call-to-action");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "content");
        builder.AddAttribute(5, CssScope);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "header");
        builder.AddAttribute(8, CssScope);

        builder.OpenComponent<Icon>(9);
        builder.AddAttribute(10, "Markup", "<path fill=\"currentColor\" d=\"M12.5 12a4.25 4.25 0 1 0 0-8.5 4.25 4.25 0 0 0 0 8.5Zm-7 8.5a7 7 0 1 1 14 0h-14Z\"/>");
        builder.CloseComponent();

        builder.OpenComponent<Text>(11);
        builder.AddAttribute(12, "DisableMargin", true);
        // Blazor can render before OnInitializedAsync finishes awaiting, so this check also covers
        // the first render while the texts are still null.
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(childBuilder =>
            childBuilder.AddContent(14, !string.IsNullOrWhiteSpace(_notLoggedInFriendAndFamilyHeaderText)
                ? _notLoggedInFriendAndFamilyHeaderText
                : _localizer["Select from your existing profiles"].Value)));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenComponent<Text>(15);
        builder.AddAttribute(16, "Typography", Typography.Caption);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(childBuilder =>
            childBuilder.AddContent(18, !string.IsNullOrWhiteSpace(_notLoggedInFriendAndFamilyInfoText)
                ? _notLoggedInFriendAndFamilyInfoText
                : _localizer["If you already have an account with us, please login and select your friends and family profiles to ensure the products are linked to existing profiles and mypass cards"].Value)));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "action");
        builder.AddAttribute(21, CssScope);

        builder.OpenComponent<Button>(22);
        // Creating the callback with this as receiver makes Blazor re-render this component after
        // the redirect handler completes.
        builder.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RedirectToLogin));
        builder.AddAttribute(24, "Size", ButtonSize.Small);
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(childBuilder =>
            childBuilder.AddContent(26, _localizer["Sign In"].Value)));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private async Task RedirectToLogin()
    {
        // ToBaseRelativePath drops the app base URI and leaves no leading slash, so one is added
        // next. The whole remainder, query string included, is lowercased, so a base-relative
        // Shop/Item?Id=5 becomes /shop/item?id=5.
        var localPath = _navigationManager.ToBaseRelativePath(_navigationManager.Uri).ToLower();
        localPath = "/" + localPath;

        await _loginHelperService.RedirectToLogin(localPath);
    }

    protected override async Task OnInitializedAsync()
    {
        // If ProductOverviewSettings is missing, the null-conditional access leaves both texts
        // null, which the render treats as blank.
        var infoJson = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        {
            _notLoggedInFriendAndFamilyHeaderText = infoJson.ProductOverviewSettings?.NotLoggedInFriendsAndFamilyGuestPickerHeader;
            _notLoggedInFriendAndFamilyInfoText = infoJson.ProductOverviewSettings?.NotLoggedInFriendsAndFamilyPickerInfoText;
        }

        await base.OnInitializedAsync();
    }
}
