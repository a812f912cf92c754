/*
 * Route strings for the client, kept in one place so navigation code and pages can share them. The
 * authentication entries come from RemoteAuthenticationDefaults and are computed at run time, so
 * they are static readonly fields rather than consts. Entries holding "{0}" or "{1}" are
 * string.Format templates, filled by callers such as the NavigationManager extension methods.
 * SignGuestWaiverWithToken builds the one route that carries a query value.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace Evberel;

public static class PageRoutes
{
    public static readonly string AuthenticationLogin = RemoteAuthenticationDefaults.LoginPath;
    /// <summary>
    /// The doubled braces in the interpolated string produce a literal "{0}", so the result is the
    /// login path followed by "?returnUrl={0}", ready for string.Format.
    /// </summary>
    public static readonly string AuthenticationLoginWithReturn = $"{RemoteAuthenticationDefaults.LoginPath}?returnUrl={{0}}";
    public static readonly string AuthenticationLoginCallback = RemoteAuthenticationDefaults.LoginCallbackPath;
    public static readonly string AuthenticationLogoutCallback = RemoteAuthenticationDefaults.LogoutCallbackPath;

    public const string AccountFriendsAndFamily = "/account/friends";
    public const string AccountRelationships = "/account/friends/relationships";
    public const string AccountOrderDetails = "/account/overview/orders/{0}";
    public const string AccountOverview = "/account/overview";
    public const string AccountOrders = "/account/overview/orders";
    public const string AccountProducts = "/account/overview/products";
    /// <summary>
    /// Two positional placeholders: the order id goes in {0} and the reservation id in {1}, so
    /// arguments must be passed in that order.
    /// </summary>
    public const string AccountOrderReservations = "/account/overview/orders/{0}/reservations/{1}";
    public const string AccountProfile = "/account/profile";
    public const string AccountPayments = "/account/payments";
    public const string AccountPayment = "/account/review/{0}";
    public const string AccountPaymentPlans = "/account/payments/paymentplans";
    public const string AccountStoredValuePayments = "/account/payments/storedvalue";
    public const string AccountStatistics = "/account/statistics";
    public const string AccountPersonalStatistics = "/account/statistics/personal";
    public const string AccountLeaderboardStatistics = "/account/statistics/leaderboard";
    public const string AccountVouchers = "/account/overview/vouchers";
    public const string AccountWaivers = "/account/overview/waivers";
    public const string AccountChangePassword = "/account/change-password";

    public const string GuestServices = "/guestservices";
    public const string GuestServicesOrders = "/guestservices/orders";
    public const string GuestServicesOrder = "/guestservices/orders/{0}";
    public const string GuestServicesBaskets = "/guestservices/carts";

    public const string AdditionalDetails = "/additionaldetails";

    public const string CheckoutCartDetails = "/checkout/guest-details";
    /// <summary>
    /// This template already carries a query string, so any further parameters must be joined with
    /// "&amp;" rather than "?".
    /// </summary>
    public const string CheckoutCartEditGuestDetails = "/checkout/guest-details?GuestReference={0}";
    public const string CheckoutCartDetailsEditLines = "/checkout/cartdetails?editLines=true";
    public const string CheckoutGuestWaivers = "/checkout/guest-waivers";
    public const string CheckoutPayment = "/checkout/payment";
    public const string CheckoutOrderConfirmation = "/Checkout/Confirmation/{0}";

    public const string ClaimProfile = "/claimprofile";

    public const string CorporateAboutUs = "/corporate/about-us";
    public const string CorporateContactUs = "/corporate/contact-us";
    public const string CorporateCookies = "/corporate/cookies";
    public const string CorporateHelp = "/corporate/help";
    public const string CorporatePrivacy = "/corporate/privacy";
    public const string CorporateTermsAndConditions = "/corporate/terms";

    public const string ShopProductOverview = "/shop/product/{0}";
    /// <summary>
    /// {0} is the product id and {1} the slug, matching ShopProductOverview with one extra segment.
    /// </summary>
    public const string ShopProductOverviewWithSlug = "/shop/product/{0}/{1}";
    public const string ShopSignInOptions = "/signin";

    public const string SignGuestWaiver = "/sign-guest-waiver";
    /// <summary>
    /// The query parameter name that SignGuestWaiverWithToken puts after the waiver path.
    /// </summary>
    public const string SignGuestWaiverTokenQueryParameter = "token";

    /// <summary>
    /// The site root, used by NavigateHome.
    /// </summary>
    public const string Index = "/";

    /// <summary>
    /// Joins the waiver path, parameter name and token as given, e.g. token "abc" gives
    /// "/sign-guest-waiver?token=abc".
    /// </summary>
    public static string SignGuestWaiverWithToken(string token)
    {
        return $"{SignGuestWaiver}?{SignGuestWaiverTokenQueryParameter}={token}";
    }
}
