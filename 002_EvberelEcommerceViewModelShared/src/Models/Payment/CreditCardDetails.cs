using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Payment;

/// <summary>
/// Card entry form model. Before it leaves the client the card number is replaced by its masked
/// form and the full number travels only as EncryptedCardNumber. CardType holds the scheme code
/// (e.g. "VA", "MC").
/// </summary>
public class CreditCardDetails
{
    [Required(ErrorMessage = "A first name is required.")]
    public string CardHolderFirstName { get; set; } = string.Empty;

    [Required(ErrorMessage = "A last name is required.")]
    public string CardHolderLastName { get; set; } = string.Empty;

    [Required(ErrorMessage = "A card number is required.")]
    public string CardNumber { get; set; } = string.Empty;

    [Required(ErrorMessage = "An expiry month is required.")]
    public string CardExpiryDateMonth { get; set; } = string.Empty;

    [Required(ErrorMessage = "An expiry year is required.")]
    public string CardExpiryDateYear { get; set; } = string.Empty;

    [Required(ErrorMessage = "A security code is required.")]
    public string CardSecurityCode { get; set; } = string.Empty;

    public string CardType { get; set; } = string.Empty;
    public string MaskedCreditCardNumber { get; set; }
    public string EncryptedCardNumber { get; set; }
}
