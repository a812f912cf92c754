using System.ComponentModel.DataAnnotations;
using Evberel.Core.Validation;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

/// <summary>
/// A waiver to sign: the template text for the subject guest, which confirmations it asks for,
/// and the signer's entries. It is the sign form's model and is posted back when signed.
/// </summary>
public class WaiverSignDetails
{
    public int Id { get; set; }
    public string TemplateName { get; set; }
    public string HtmlContent { get; set; }

    public int SubjectGuestId { get; set; }
    public string SubjectFullName { get; set; }

    public int? SigneeGuestId { get; set; }
    public string SignerName { get; set; }
    public string PhoneNumber { get; set; }
    [EmailAddress(ErrorMessage = "The entered email address is not valid.")]
    public string EmailAddress { get; set; }

    public bool LegalConditionsAcknowledgedRequired { get; set; }
    /// <summary>
    /// Acknowledgement text for signing on behalf of a minor; the client has a default when null.
    /// </summary>
    public string LegalConditionsForMinors { get; set; }
    [RequiredIf(nameof(LegalConditionsAcknowledgedRequired), true, ErrorMessage = "You must certify that you can sign this waiver.")]
    public bool? HasLegalConditionsAcknowledged { get; set; }

    public bool NameConfirmationRequired { get; set; }
    [RequiredIf(nameof(NameConfirmationRequired), true, ErrorMessage = "Please enter the signer full name to confirm.")]
    public string NameConfirmation { get; set; }

    public bool ConfirmationTextRequired { get; set; }
    public string ConfirmationTextToMatch { get; set; }
    [RequiredIf(nameof(ConfirmationTextRequired), true, ErrorMessage = "Please enter the confirmation text.")]
    public string ConfirmationText { get; set; }

    public bool SignatureImageRequired { get; set; }
    /// <summary>
    /// The signature as an image data URL.
    /// </summary>
    [RequiredIf(nameof(SignatureImageRequired), true, ErrorMessage = "A Signature is required.")]
    public string SignatureImage { get; set; }

    /// <summary>
    /// The signer's choice to get a signed copy; null until answered.
    /// </summary>
    public bool? SendSignedCopy { get; set; }

    public bool ShouldSendSignedCopy => SendSignedCopy == true;

    /// <summary>
    /// The copy goes to the signer's email, and only when one was asked for.
    /// </summary>
    public string SendSignedCopyEmail => ShouldSendSignedCopy ? EmailAddress : null;
}
