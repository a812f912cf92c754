/*
 * Pairs six FieldVisibility settings, one per renter detail, with two strings that caption the
 * boot size field; nothing here validates or links them.
 */
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;

/// <summary>
/// Which renter details checkout asks for, and whether each is required.
/// </summary>
public class RenterDetailSettings
{
    /// <summary>
    /// With no initialisers, each unset visibility holds FieldVisibility's zero value and the boot
    /// size texts start null.
    /// </summary>
    public FieldVisibility CaptureRenterHeight { get; set; }
    public FieldVisibility CaptureRenterWeight { get; set; }
    public FieldVisibility CaptureRenterAbility { get; set; }
    public FieldVisibility CaptureRenterStyle { get; set; }
    public FieldVisibility CaptureRenterAgeRange { get; set; }
    public FieldVisibility CaptureRenterBootSize { get; set; }
    public string CaptureRenterBootSizeLabel { get; set; }
    public string CaptureRenterBootSizeDescription { get; set; }
}
