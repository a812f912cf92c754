namespace Evberel.Ecommerce.Client.PaymentProviders
{
    /// <summary>
    /// CreditCard providers take card payments (card option, card surcharge, billing address);
    /// NonCreditCard providers pay another way, such as Afterpay or online EFTPOS.
    /// </summary>
    public enum PaymentProviderType
    {
        CreditCard,
        NonCreditCard,
    }
}
