/*
 * String keys for named state entries; each value equals its own field name, so every caller uses
 * one spelling.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.State;

public static class StateKey
{
    /// <summary>
    /// Being const, these values are copied into calling assemblies at compile time, so changing
    /// one means rebuilding those callers.
    /// </summary>
    public const string Bootstrap = "Bootstrap";
    public const string EProduct = "EProduct";
    public const string GuestRelationships = "GuestRelationships";
    public const string CheckoutResponse = "CheckoutResponse";
    public const string ProfileInfo = "ProfileInfo";
    public const string Cart = "Cart";
    /// <summary>
    /// Cart and PaymentCart are different strings, so entries keyed by them stay separate.
    /// </summary>
    public const string PaymentCart = "PaymentCart";
    public const string StoredValueTransactions = "StoredValueTransactions";
    public const string PersonalStatistics = "PersonalStatistics";
    public const string LeaderboardStatistics = "LeaderboardStatistics";
    public const string AccountVouchers = "AccountVouchers";
    public const string FetchPageRoutes = "FetchPageRoutes";
}
