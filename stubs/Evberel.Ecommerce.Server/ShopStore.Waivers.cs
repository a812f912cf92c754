// Stand-in for the shop's waiver service and its mail: waivers issued to a holder for guests, signed in the store, and the messages it would have mailed, kept with their signing tokens.
using System.ComponentModel.DataAnnotations;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    private readonly object _waiverLock = new();
    private List<GuestWaiver> _waivers;
    private readonly List<WaiverMessage> _waiverMessages = new();

    /// <summary>
    /// Every issued waiver, seeded from the users of the data file (held by their login email) when first asked for. Use under _waiverLock.
    /// </summary>
    private List<GuestWaiver> AllWaivers => _waivers ??= _data.Users
        .SelectMany(user => user.Waivers.Select(w => new GuestWaiver
        {
            Holder = user.LoginEmail,
            Id = w.Id,
            Template = _data.WaiverTemplates.FirstOrDefault(t => t.Id == w.TemplateId),
            Subject = FindGuest(w.SubjectGuestId),
            Permission = w.SigningPermission,
            Issued = _today.AddDays(w.IssuedDayOffset),
            Signed = w.SignedDayOffset is { } signed ? _today.AddDays(signed) : null,
            // A waiver signed before is the holder's own signature.
            Signature = w.SignedDayOffset == null ? null : new WaiverSignDetails { SignerName = w.SignerName, EmailAddress = user.Profile?.ContactEmail ?? user.LoginEmail }
        }))
        .Where(w => w.Template != null && w.Subject != null)
        .ToList();

    /// <summary>
    /// What the waiver service would have mailed, oldest first.
    /// </summary>
    public IReadOnlyList<WaiverMessage> WaiverMessages
    {
        get { lock (_waiverLock) return _waiverMessages.ToList(); }
    }

    public List<GuestWaiver> Waivers(string holder)
    {
        lock (_waiverLock)
            return AllWaivers.Where(w => w.Holder == holder).ToList();
    }

    public GuestWaiver Waiver(string holder, int id)
    {
        lock (_waiverLock)
            return AllWaivers.FirstOrDefault(w => w.Holder == holder && w.Id == id);
    }

    /// <summary>
    /// The waiver a signing request's token stands for.
    /// </summary>
    public GuestWaiver WaiverByToken(string token)
    {
        lock (_waiverLock)
            return _waiverMessages.FirstOrDefault(m => m.Token != null && m.Token == token) is { } message
                ? AllWaivers.FirstOrDefault(w => w.Id == message.WaiverId)
                : null;
    }

    /// <summary>
    /// Issues a waiver of a template for a guest to a holder (a user's login email, or whatever else holds waivers).
    /// </summary>
    public GuestWaiver IssueWaiver(string holder, int templateId, SimpleGuestProfile subject, WaiverSigningPermission permission)
    {
        lock (_waiverLock)
        {
            var waiver = new GuestWaiver
            {
                Holder = holder,
                Id = AllWaivers.Select(w => w.Id).DefaultIfEmpty(0).Max() + 1,
                Template = _data.WaiverTemplates.FirstOrDefault(t => t.Id == templateId) ?? throw new ArgumentException($"No waiver template {templateId}."),
                Subject = subject,
                Permission = permission,
                Issued = _today
            };
            AllWaivers.Add(waiver);
            return waiver;
        }
    }

    public WaiverListInfo ListInfo(GuestWaiver waiver)
    {
        lock (_waiverLock)
            return new WaiverListInfo
            {
                Id = waiver.Id,
                WaiverName = waiver.Template.Name,
                SubjectGuestId = waiver.Subject.CoreGuestId ?? 0,
                SubjectGuestName = waiver.Subject.FullName,
                SubjectContactEmailMasked = MaskEmail(waiver.Subject.ContactEmail),
                SigningPermission = waiver.Permission,
                AuthorizedToReviewSignedWaiver = waiver.Signed != null,
                DateIssued = DateOnly.FromDateTime(waiver.Issued),
                DateSigned = waiver.Signed is { } signed ? DateOnly.FromDateTime(signed) : null
            };
    }

    /// <summary>
    /// The waiver's text and what signing it asks for; a signed one also carries what was signed.
    /// </summary>
    public WaiverSignDetails SignDetails(GuestWaiver waiver)
    {
        lock (_waiverLock)
        {
            var template = waiver.Template;
            var signed = waiver.Signature;
            return new WaiverSignDetails
            {
                Id = waiver.Id,
                TemplateName = template.Name,
                HtmlContent = template.Html,
                SubjectGuestId = waiver.Subject.CoreGuestId ?? 0,
                SubjectFullName = waiver.Subject.FullName,
                LegalConditionsAcknowledgedRequired = IsMinor(waiver.Subject),
                NameConfirmationRequired = template.NameConfirmationRequired,
                ConfirmationTextRequired = !string.IsNullOrEmpty(template.ConfirmationText),
                ConfirmationTextToMatch = template.ConfirmationText,
                SignatureImageRequired = template.SignatureImageRequired,
                SigneeGuestId = signed?.SigneeGuestId,
                SignerName = signed?.SignerName,
                PhoneNumber = signed?.PhoneNumber,
                EmailAddress = signed?.EmailAddress,
                HasLegalConditionsAcknowledged = signed?.HasLegalConditionsAcknowledged,
                NameConfirmation = signed?.NameConfirmation,
                ConfirmationText = signed?.ConfirmationText,
                SignatureImage = signed?.SignatureImage
            };
        }
    }

    /// <summary>
    /// Signs the waiver with what the signer gave; answers why it was not signed, if so.
    /// </summary>
    public List<string> SignWaiver(GuestWaiver waiver, WaiverSignDetails signature)
    {
        var template = waiver.Template;
        var errors = new List<string>();
        if (string.IsNullOrWhiteSpace(signature?.SignerName))
            errors.Add("Enter the signer's name.");
        else if (template.NameConfirmationRequired && signature.NameConfirmation != signature.SignerName)
            errors.Add("The name confirmation does not match the signer's name.");
        if (!string.IsNullOrEmpty(template.ConfirmationText) && signature?.ConfirmationText != template.ConfirmationText)
            errors.Add("The confirmation text does not match.");
        if (template.SignatureImageRequired && string.IsNullOrEmpty(signature?.SignatureImage))
            errors.Add("A signature is required.");
        if (IsMinor(waiver.Subject) && signature?.HasLegalConditionsAcknowledged != true)
            errors.Add("You must certify that you can sign this waiver.");
        lock (_waiverLock)
        {
            if (waiver.Signed != null)
                errors.Insert(0, "This waiver is already signed.");
            else if (waiver.Permission == WaiverSigningPermission.CannotSign)
                errors.Insert(0, "You cannot sign this waiver.");
            if (errors.Count == 0)
            {
                waiver.Signature = signature;
                waiver.Signed = _today;
            }
        }
        return errors;
    }

    /// <summary>
    /// Mails a link to sign an unsigned waiver (kept, with its token); answers why not, if so.
    /// </summary>
    public string SendSigningRequest(GuestWaiver waiver, string address)
    {
        if (!IsEmail(address))
            return "Enter a valid email address.";
        lock (_waiverLock)
        {
            if (waiver.Signed != null)
                return "This waiver is already signed.";
            _waiverMessages.Add(new WaiverMessage(address.Trim(), waiver.Id, Guid.NewGuid().ToString("N"), DateTime.Now));
            return null;
        }
    }

    /// <summary>
    /// Mails a copy of a signed waiver (kept); answers why not, if so.
    /// </summary>
    public string SendWaiverCopy(GuestWaiver waiver, string address)
    {
        if (!IsEmail(address))
            return "Enter a valid email address.";
        lock (_waiverLock)
        {
            if (waiver.Signed == null)
                return "This waiver is not signed yet.";
            _waiverMessages.Add(new WaiverMessage(address.Trim(), waiver.Id, null, DateTime.Now));
            return null;
        }
    }

    /// <summary>
    /// Where a send mode mails a waiver: to the guest's own address, the purchaser's, or the one typed in.
    /// </summary>
    public static string WaiverAddress(GuestWaiver waiver, WaiverSendMode mode, string typed, string purchaserAddress) => mode switch
    {
        WaiverSendMode.SendToGuestEmail => waiver.Subject.ContactEmail,
        WaiverSendMode.SendToPurchaserEmail => purchaserAddress,
        WaiverSendMode.SendToAnotherEmail or WaiverSendMode.CopyOnly => typed,
        _ => null
    };

    private static bool IsEmail(string address) =>
        !string.IsNullOrWhiteSpace(address) && new EmailAddressAttribute().IsValid(address.Trim());

    private bool IsMinor(SimpleGuestProfile guest) => guest.DateOfBirth is { } born && born.AddYears(18) > _today;
}

/// <summary>
/// A waiver issued to a holder for a guest; it is signed once Signed is set.
/// </summary>
public class GuestWaiver
{
    public string Holder { get; set; }
    public int Id { get; init; }
    public WaiverTemplateData Template { get; init; }
    public SimpleGuestProfile Subject { get; init; }
    public WaiverSigningPermission Permission { get; init; }
    public DateTime Issued { get; init; }
    public DateTime? Signed { get; set; }
    public WaiverSignDetails Signature { get; set; }
}

/// <summary>
/// A message the waiver service would have mailed: a signing request carries the token that
/// /sign-guest-waiver?token= takes; a copy of a signed waiver has none.
/// </summary>
public record WaiverMessage(string To, int WaiverId, string Token, DateTime Sent);
