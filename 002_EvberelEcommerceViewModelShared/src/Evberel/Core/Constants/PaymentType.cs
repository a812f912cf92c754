namespace Evberel.Core.Constants;

/// <summary>
/// Sent to the server as its int value (ChangePaymentTypeRequest) and parsed from the
/// payment_type query value by name.
/// </summary>
public enum PaymentType
{
    CreditCard,
    StoredValue,
    Afterpay,
    ButtonCheckout,
    Zip,
    Eftpos,
    OnlineEftpos,
    ExternalPaymentProvider,
    Windcave,
    TriCardDog,
    WorldlineOnlineEftpos,
}
