using System.ComponentModel.DataAnnotations;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout.ValidationModels;

/// <summary>
/// Form model for choosing where a waiver goes. The forms validate WaiverEmail only when an email
/// address must be typed in, and store the outcome in Valid.
/// </summary>
public class GuestWaiverEmailValidationModel
{
    public int WaiverId { get; set; }
    public int? GuestId { get; set; }
    public WaiverSendMode WaiverSendMode { get; set; }

    [Required(ErrorMessage = "Please enter an email address.")]
    [EmailAddress(ErrorMessage = "The entered email address is not valid.")]
    public string WaiverEmail { get; set; }

    public bool Signed { get; set; }
    public bool SendSignedCopy { get; set; }
    public string SendSignedCopyEmail { get; set; }

    /// <summary>
    /// Starts true: the default send modes need no email, so a new model blocks nothing.
    /// </summary>
    public bool Valid { get; set; } = true;
}
