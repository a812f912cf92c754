using System.Text.Json.Serialization;

namespace Evberel.Ecommerce.Client.Services;

/// <summary>
/// The payment type and amount that checkout keeps in local storage under GAHelper.GAPaymentKey
/// before leaving for payment (written as an anonymous { type, amount }, hence the lower-case
/// names), read back on the confirmation page for the add_payment_info event.
/// </summary>
public class GAPaymentType
{
    [JsonPropertyName("type")]
    public string Type { get; set; }

    [JsonPropertyName("amount")]
    public decimal Amount { get; set; }
}
