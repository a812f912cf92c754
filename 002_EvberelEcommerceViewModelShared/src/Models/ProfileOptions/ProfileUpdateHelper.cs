namespace Evberel.Ecommerce.ViewModel.Shared.Models.ProfileOptions;

public static class ProfileUpdateHelper
{
    /// <summary>
    /// True when the billing fields of the profile form differ from the stored billing address.
    /// Null and empty text count as the same value, and leading/trailing spaces are ignored. With
    /// no stored address, any billing value entered on the form counts as a change.
    /// </summary>
    public static bool ShouldUpdateBillingAddress(UpdateGuestProfileInformationRequest request, GuestBillingAddressInfo current)
    {
        if (request == null)
        {
            return false;
        }

        var requested = new[]
        {
            request.BillingName, request.BillingEmail, request.BillingAddress, request.BillingCity,
            request.BillingState, request.BillingZipcode, request.BillingCountry
        };

        if (current == null)
        {
            return requested.Any(value => !string.IsNullOrWhiteSpace(value));
        }

        var stored = new[]
        {
            current.Name, current.Email, current.Address, current.City,
            current.State, current.Zipcode, current.Country
        };

        return requested.Zip(stored).Any(pair => Normalize(pair.First) != Normalize(pair.Second));
    }

    private static string Normalize(string value) => value?.Trim() ?? string.Empty;
}
