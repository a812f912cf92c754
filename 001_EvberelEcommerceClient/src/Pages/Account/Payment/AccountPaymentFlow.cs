/*
 * Holds two string constants, "storedvalue" and "cardchange", so other code can refer to them by
 * name instead of repeating the literals.
 */
namespace Evberel.Ecommerce.Client.Pages.Account.Payment;

public class AccountPaymentFlow
{
    public const string StoredValue = "storedvalue";
    public const string CardChange = "cardchange";
}
