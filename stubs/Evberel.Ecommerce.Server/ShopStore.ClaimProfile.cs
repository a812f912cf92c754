// Stand-in for the shop's profile-claim service and its mail: a guest found by web code claims their profile, the verification codes it would have mailed are kept here, and a claimed guest becomes a user of the store.
using System.Security.Cryptography;
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    private readonly object _claimLock = new();

    /// <summary>
    /// The last verification code sent for each guest, by guest id.
    /// </summary>
    private readonly Dictionary<int, VerificationMessage> _verificationCodes = new();

    /// <summary>
    /// A verification code the claim service would have mailed to the guest's email address.
    /// </summary>
    public record VerificationMessage(int GuestId, string To, string Code, DateTime Sent, bool Verified);

    /// <summary>
    /// What the claim service would have mailed, newest first.
    /// </summary>
    public List<VerificationMessage> VerificationMessages()
    {
        lock (_claimLock)
            return _verificationCodes.Values.OrderByDescending(m => m.Sent).ToList();
    }

    /// <summary>
    /// The guest (not yet a user) a profile can be claimed for.
    /// </summary>
    public GuestData ClaimableGuest(int guestId)
    {
        lock (_claimLock)
            return _data.Guests.FirstOrDefault(g => g.Profile?.CoreGuestId == guestId);
    }

    /// <summary>
    /// The guest a web code belongs to; an unknown code answers why.
    /// </summary>
    public FindGuestByWebCodeResponse FindGuestToClaim(string webCode)
    {
        var found = FindGuestByWebCode(webCode);
        if (!found.WebCodeValid)
            found.ValidationMessage = $"We could not find a profile with that {_data.Settings.WebCodeSettings?.WebCodeDisplayName?.ToLowerInvariant() ?? "web code"}.";
        return found;
    }

    /// <summary>
    /// The guest's profile is already a user's, or their email is already a user's login email.
    /// </summary>
    public bool UserAlreadyExists(int guestId)
    {
        var email = FindGuest(guestId)?.ContactEmail;
        lock (_claimLock)
            return _data.Users.Any(u => u.Profile?.CoreGuestId == guestId
                || (!string.IsNullOrEmpty(email) && string.Equals(u.LoginEmail, email, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>
    /// Keeps a new six-digit code for the guest, as mailed to the email address on their profile.
    /// </summary>
    public bool SendVerificationCode(int guestId)
    {
        if (ClaimableGuest(guestId) is not { } guest)
            return false;
        var code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        lock (_claimLock)
            _verificationCodes[guestId] = new VerificationMessage(guestId, guest.Profile.ContactEmail, code, DateTime.Now, false);
        return true;
    }

    /// <summary>
    /// True when the code is the last one sent for the guest; the guest may then claim with another email.
    /// </summary>
    public bool VerifyCode(int guestId, string code)
    {
        lock (_claimLock)
        {
            if (!_verificationCodes.TryGetValue(guestId, out var sent) || sent.Code != code?.Trim())
                return false;
            _verificationCodes[guestId] = sent with { Verified = true };
            return true;
        }
    }

    /// <summary>
    /// A guest may claim with another email only once a code sent to their own has been verified.
    /// </summary>
    public bool MayClaim(int guestId, bool useNewEmail)
    {
        if (ClaimableGuest(guestId) == null)
            return false;
        lock (_claimLock)
            return !useNewEmail || (_verificationCodes.TryGetValue(guestId, out var sent) && sent.Verified);
    }

    /// <summary>
    /// Turns the guest into a new user who signs in with this login email, or answers why not.
    /// </summary>
    public (UserData User, string Error) ClaimGuest(int guestId, string loginEmail)
    {
        var email = loginEmail?.Trim();
        if (string.IsNullOrEmpty(email) || !email.Contains('@'))
            return (null, "Enter an email address.");
        lock (_claimLock)
        {
            if (_data.Guests.FirstOrDefault(g => g.Profile?.CoreGuestId == guestId) is not { } guest)
                return (null, "This profile has already been claimed.");
            if (FindUser(email) != null)
                return (null, "That email address is already used by an account.");
            var user = new UserData { LoginEmail = email, Profile = guest.Profile, Activity = guest.Activity };
            _data.Guests.Remove(guest);
            _data.Users.Add(user);
            return (user, null);
        }
    }
}
