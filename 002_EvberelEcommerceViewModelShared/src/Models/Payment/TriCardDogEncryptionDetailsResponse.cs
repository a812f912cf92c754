namespace Evberel.Ecommerce.ViewModel.Shared.Models.Payment;

/// <summary>
/// The key the client encrypts card numbers with, and the terminal id (HostTid) put in front of
/// the number before encryption.
/// </summary>
public class TriCardDogEncryptionDetailsResponse
{
    public string HostTid { get; set; }
    public string Key { get; set; }
}
