/*
 * Renders the "/signin" page of the checkout, which lets a shopper who is not signed in choose how
 * to continue: sign in or sign up, enter a card number to claim a profile, or, when the basket
 * allows it, check out as a guest. OnInitializedAsync runs first and fills four fields from the
 * bootstrap settings, the cascaded authentication state and the basket in shared state.
 * BuildRenderTree and BuildCheckoutContent then read only those fields to decide which blocks
 * appear. Each button is wired to a handler that either redirects to login or navigates to another
 * page.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using BlazorPro.BlazorSize;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Evberel.Ecommerce.Client.Shared.Components;

namespace Evberel.Ecommerce.Client.Pages.Shop;

[Layout(typeof(ProfileCreationLayout))]
[Route("/signin")]
public class SignInOptions : ComponentBase
{
    #region Dependencies

    /// <summary>
    /// Gives the URL for a named checkout step; both the sign-in return address and the guest route
    /// point at the Products step.
    /// </summary>
    [Inject] private CheckoutStepService _checkoutStepService { get; set; }
    [Inject] private IBootstrapState _bootstrapState { get; set; }
    [Inject] private ILoginHelperService _loginHelperService { get; set; }
    [Inject] private IEvberelState _evberelState { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SignInOptions> _localizer { get; set; }


    #endregion


    #region Parameters
        /// <summary>
        /// Awaited once in OnInitializedAsync; the user's sign-in status is read at initialization
        /// and stored, not re-read on later renders.
        /// </summary>
        [CascadingParameter] private Task<AuthenticationState> ExistingCascadedAuthenticationState { get; set; }
        #endregion

        #region Data

        /// <summary>
        /// Added as a bare attribute to every element this component emits, so that elements built
        /// in code carry the same scope marker as the component's scoped styles.
        /// </summary>
        private const string ScopeAttribute = "b-4z20l20o1c";

        /// <summary>
        /// Chooses between the full option list and the "already signed in" message.
        /// </summary>
        private bool _isAuthenticated = false;
        /// <summary>
        /// True unless the basket already holds guest details; it gates both the guest block and
        /// ContinueAsGuest.
        /// </summary>
        private bool _canCheckOutAsGuest;
        private string _webCodeDisplayName;
        /// <summary>
        /// Shown as the heading above the card-number button, taken as is from settings and not
        /// localized.
        /// </summary>
        private string _claimProfileAlias ;

    #endregion

    #region Overrides
    protected override async Task OnInitializedAsync()
    {
        var bootstrap = _bootstrapState.Bootstrap.GetItem();
        _webCodeDisplayName = bootstrap?.WebCodeSettings?.WebCodeDisplayName;

        var existingCascadedAuthenticationState = await ExistingCascadedAuthenticationState;
        // Any missing link, whether the state, its user or the identity, counts as not signed in,
        // so the options are shown.
        _isAuthenticated = existingCascadedAuthenticationState?.User?.Identity?.IsAuthenticated ?? false;


        var basket = _evberelState.Basket?.GetItem();

        // The `!= true` form treats a missing basket, missing GuestInfos or an empty list all as
        // allowing guest checkout. One or more guest entries set it to false.
        _canCheckOutAsGuest = basket?.GuestInfos?.Any() != true;

        _claimProfileAlias = bootstrap.Settings.ClaimProfileAlias;

        // Runs after the fields are set, so the first render after this await sees the finished
        // values.
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Each AddX call carries a sequence number. Renderer diffing relies on these staying fixed for
    /// each call site, so a new element needs fresh numbers rather than a renumbering of the
    /// existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EvberelTitle>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(title => title.AddContent(2, _localizer["Sign In Options"])));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n");
        builder.OpenComponent<EvberelCheckoutLayout>(4);
        // Tells the surrounding checkout layout which step this page belongs to.
        builder.AddAttribute(5, "CheckoutStep", CheckoutStep.Guests);
        // The page body is passed as the layout's ChildContent, so BuildCheckoutContent runs
        // inside the layout's markup.
        builder.AddAttribute(6, "ChildContent", new RenderFragment(BuildCheckoutContent));
        builder.CloseComponent();
    }
    #endregion


    #region Rendering

    private void BuildCheckoutContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex justify-content-center");
        builder.AddAttribute(9, ScopeAttribute);

        // Signed-in users never see the three choices, only the message built in the else branch.
        if (!_isAuthenticated)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "sign-in__body p-4 my-3");
            builder.AddAttribute(12, ScopeAttribute);

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "py-3");
            builder.AddAttribute(15, ScopeAttribute);
            builder.OpenComponent<Text>(16);
            builder.AddAttribute(17, "Typography", Typography.H6);
            builder.AddAttribute(18, "Class", "mb-3 text-center");
            builder.AddAttribute(19, "ChildContent", new RenderFragment(text => text.AddContent(20, _localizer["New/Returning Customer"])));
            builder.CloseComponent();
            builder.AddMarkupContent(21, "\r\n                    ");
            builder.OpenComponent<Button>(22);
            builder.AddAttribute(23, "CssClass", "w-100");
            // The factory binds the handler to this component, so the component is re-rendered
            // after the returned task completes.
            builder.AddAttribute(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SignInToAccount));
            builder.AddAttribute(25, "ChildContent", new RenderFragment(button => button.AddContent(26, _localizer["Sign In / Sign Up"])));
            builder.CloseComponent();
            builder.AddMarkupContent(27, "\r\n                    ");
            builder.OpenComponent<Text>(28);
            builder.AddAttribute(29, "Typography", Typography.Caption);
            builder.AddAttribute(30, "Class", "mb-3");
            builder.AddAttribute(31, "ChildContent", new RenderFragment(text =>
            {
                text.OpenElement(32, "div");
                text.AddAttribute(33, "class", "w-100 text-center pt-4 px-5");
                text.AddAttribute(34, ScopeAttribute);
                text.AddContent(35, _localizer["Sign in to auto fill your details and speed up the checkout process."]);
                text.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(36, "\r\n                ");
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "w-100 text-center my-4");
            builder.AddAttribute(39, ScopeAttribute);
            builder.OpenComponent<Text>(40);
            builder.AddAttribute(41, "Typography", Typography.Overline);
            builder.AddAttribute(42, "ChildContent", new RenderFragment(text => text.AddContent(43, _localizer["Or"])));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(44, "\r\n                ");
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "py-3");
            builder.AddAttribute(47, ScopeAttribute);
            builder.OpenComponent<Text>(48);
            builder.AddAttribute(49, "Typography", Typography.H6);
            builder.AddAttribute(50, "Class", "mb-3 text-center");
            // Uses the raw alias string; a null alias renders an empty heading.
            builder.AddAttribute(51, "ChildContent", new RenderFragment(text => text.AddContent(52, _claimProfileAlias)));
            builder.CloseComponent();
            builder.AddMarkupContent(53, "\r\n                    ");
            builder.OpenComponent<Button>(54);
            builder.AddAttribute(55, "CssClass", "w-100");
            builder.AddAttribute(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClaimProfile));
            // The display name fills the {0} slot after lookup, so a name of "Gift" yields "Enter
            // Gift Card Number" when the key has no translation.
            builder.AddAttribute(57, "ChildContent", new RenderFragment(button => button.AddContent(58, _localizer["Enter {0} Card Number", _webCodeDisplayName])));
            builder.CloseComponent();
            builder.CloseElement();

            // The second "Or" separator sits inside this check, so no separator is left dangling
            // when the guest option is hidden.
            if (_canCheckOutAsGuest)
            {
                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "w-100 text-center my-4");
                builder.AddAttribute(61, ScopeAttribute);
                builder.OpenComponent<Text>(62);
                builder.AddAttribute(63, "Typography", Typography.Overline);
                builder.AddAttribute(64, "ChildContent", new RenderFragment(text => text.AddContent(65, _localizer["Or"])));
                builder.CloseComponent();
                builder.CloseElement();

                builder.AddMarkupContent(66, "\r\n                    ");
                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "py-3");
                builder.AddAttribute(69, ScopeAttribute);
                builder.OpenComponent<Text>(70);
                builder.AddAttribute(71, "Typography", Typography.H6);
                builder.AddAttribute(72, "Class", "mb-3 text-center");
                builder.AddAttribute(73, "ChildContent", new RenderFragment(text => text.AddContent(74, _localizer["Check out as Guest"])));
                builder.CloseComponent();
                builder.AddMarkupContent(75, "\r\n                        ");
                builder.OpenComponent<Button>(76);
                builder.AddAttribute(77, "CssClass", "w-100");
                builder.AddAttribute(78, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ContinueAsGuest));
                builder.AddAttribute(79, "ChildContent", new RenderFragment(button => button.AddContent(80, _localizer["Check out"])));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Closes the sign-in__body div opened at the start of the unauthenticated branch. It
            // must come after the guest block so that block stays inside the body.
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "d-flex justify-content-center p-4");
            builder.AddAttribute(83, ScopeAttribute);
            builder.OpenComponent<Text>(84);
            builder.AddAttribute(85, "Class", "text-danger");
            builder.AddAttribute(86, "Typography", Typography.Body2);
            builder.AddAttribute(87, "ChildContent", new RenderFragment(text => text.AddContent(88, _localizer["You are already signed in."])));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Closes the outer centering div, which both branches share.
        builder.CloseElement();
    }

    #endregion


    #region Methods

    public async Task SignInToAccount()
    {
        // The flag is stored in shared state before the redirect leaves the page.
        _evberelState.AnonymousGuestPurchase.SetItem(true);
        // The Products step URL becomes the return address, so after login the user resumes
        // checkout at that step rather than on this page.
        var currLocalRel = await _checkoutStepService.GetCheckoutStepUrl(CheckoutStep.Products);
        await _loginHelperService.RedirectToLogin(currLocalRel);
    }

    public async Task ClaimProfile()
    {
        // Navigation is handed to a helper on NavigationManager; nothing on this page changes
        // first.
        _navigationManager.NavigateToClaimProfile();
    }
    public async Task ContinueAsGuest()
    {
        // Repeats the render-time condition, so the handler does nothing if guest checkout is not
        // allowed even when it is invoked directly.
        if (_canCheckOutAsGuest)
        {
            var stepUrl = await _checkoutStepService.GetCheckoutStepUrl(CheckoutStep.Products);
            // A forceLoad of false keeps the navigation inside the running app without a full page
            // reload.
            _navigationManager.NavigateTo(stepUrl, false);
        }
    }
    #endregion

}
