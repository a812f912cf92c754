namespace Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

/// <summary>
/// The person about to sign waivers, taken from the signed-in profile. IsFromEmailLink is set when
/// the signing page was opened from a waiver email.
/// </summary>
public class WaiverSignee
{
    public WaiverSignee(SimpleGuestProfile profile, bool isFromEmailLink = false)
    {
        GuestId = profile?.CoreGuestId;
        FullName = profile?.FullName;
        Email = string.IsNullOrWhiteSpace(profile?.ContactEmail) ? profile?.LoginEmail : profile.ContactEmail;
        PhoneNumber = profile?.PhoneNumber;
        IsFromEmailLink = isFromEmailLink;
    }

    public int? GuestId { get; }
    public string FullName { get; }
    public string Email { get; }
    public string PhoneNumber { get; }
    public bool IsFromEmailLink { get; }

    /// <summary>
    /// A signee without a core guest record has no profile to sign from.
    /// </summary>
    public bool IsAnonymousGuest => GuestId == null;
}
