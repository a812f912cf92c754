/*
 * Extension methods on Blazor's NavigationManager that turn the route strings in PageRoutes into
 * navigation calls, filling "{0}" placeholders with string.Format where a route needs an id or
 * flow value. The two login methods share one pattern: they pick the login path, optionally with
 * an absolute returnUrl built from BaseUri, append query parameters only for non-blank values,
 * then force a full page load. Every other method navigates through client-side routing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;

namespace Evberel;

public static class NavigationManagerExtensions
{
    public static void NavigateHome(this NavigationManager navigationManager)
    {
        navigationManager.NavigateTo(PageRoutes.Index);
    }

    public static void NavigateToLogin(this NavigationManager navigationManager, string campaignId, string policyId,
        string? relativeCallbackRoute = null)
    {
        var url = relativeCallbackRoute != null
            ? string.Format(PageRoutes.AuthenticationLoginWithReturn,
                $"{navigationManager.BaseUri.TrimEnd('/')}{relativeCallbackRoute}")
            : PageRoutes.AuthenticationLogin;

        // AddQueryString picks "?" or "&" based on whether the URL already has a query, so this
        // works after the returnUrl branch too; blank or whitespace ids add nothing.
        if (!string.IsNullOrWhiteSpace(campaignId))
            url = QueryHelpers.AddQueryString(url, "campaign-id", campaignId);
        if (!string.IsNullOrWhiteSpace(policyId))
            url = QueryHelpers.AddQueryString(url, "policy", policyId);

        // forceLoad true makes the browser request the login URL instead of resolving it through
        // client-side routing.
        navigationManager.NavigateTo(url, true);
    }

    /// <summary>
    /// Same URL building as NavigateToLogin, but it sends the claim-profile token in place of a
    /// campaign id.
    /// </summary>
    public static void NavigateToClaimProfileLogin(this NavigationManager navigationManager, string claimProfileToken, string policyId,
        string? relativeCallbackRoute = null)
    {
        var url = relativeCallbackRoute != null
            ? string.Format(PageRoutes.AuthenticationLoginWithReturn,
                $"{navigationManager.BaseUri.TrimEnd('/')}{relativeCallbackRoute}")
            : PageRoutes.AuthenticationLogin;

        if (!string.IsNullOrWhiteSpace(claimProfileToken))
            url = QueryHelpers.AddQueryString(url, "claim-profile", claimProfileToken);
        if (!string.IsNullOrWhiteSpace(policyId))
            url = QueryHelpers.AddQueryString(url, "policy", policyId);

        navigationManager.NavigateTo(url, true);
    }

    public static void NavigateToCartDetails(this NavigationManager navigationManager)
    {
        navigationManager.NavigateTo(PageRoutes.CheckoutCartDetails);
    }

    public static void NavigateToGuestWaivers(this NavigationManager navigationManager)
    {
        navigationManager.NavigateTo(PageRoutes.CheckoutGuestWaivers);
    }

    public static void NavigateToPayment(this NavigationManager navigationManager)
    {
        navigationManager.NavigateTo(PageRoutes.CheckoutPayment);
    }

    public static void NavigateToAccountPayment(this NavigationManager navigationManager, string flow)
    {
        // flow fills the single placeholder, e.g. "x" gives "/account/review/x".
        navigationManager.NavigateTo(string.Format(PageRoutes.AccountPayment, flow));
    }

    /// <summary>
    /// forceLoad defaults to false, so the sign-in page normally opens through client-side routing.
    /// </summary>
    public static void NavigateToSignInOptions(this NavigationManager navigationManager, bool forceLoad = false)
    {
        navigationManager.NavigateTo(PageRoutes.ShopSignInOptions, forceLoad);
    }

    public static void NavigateToProfile(this NavigationManager navigationManager)
    {
        navigationManager.NavigateTo(PageRoutes.AccountProfile);
    }

    public static void NavigateToConfirmation(this NavigationManager navigationManager, string orderId)
    {
        navigationManager.NavigateTo(string.Format(PageRoutes.CheckoutOrderConfirmation, orderId));
    }

    public static void NavigateToClaimProfile(this NavigationManager navigationManager)
    {
        navigationManager.NavigateTo(PageRoutes.ClaimProfile);
    }

    public static void NavigateToAccountOrderDetails(this NavigationManager navigationManager, string orderId)
    {
        navigationManager.NavigateTo(string.Format(PageRoutes.AccountOrderDetails, orderId));
    }
}
