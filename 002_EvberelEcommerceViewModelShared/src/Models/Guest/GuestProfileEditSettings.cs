namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

/// <summary>
/// Per-field edit rules for the guest profile, plus the profile photo upload limits.
/// </summary>
public class GuestProfileEditSettings
{
    public ProfileFieldEditability FirstName { get; set; }
    public ProfileFieldEditability LastName { get; set; }
    public ProfileFieldEditability Gender { get; set; }
    public ProfileFieldEditability DateOfBirth { get; set; }
    public ProfileFieldEditability ContactEmail { get; set; }
    public ProfileFieldEditability PhoneNumber { get; set; }
    public ProfileFieldEditability Photo { get; set; }
    public ProfileFieldEditability Street { get; set; }
    public ProfileFieldEditability City { get; set; }
    public ProfileFieldEditability RegionOrState { get; set; }
    public ProfileFieldEditability Country { get; set; }
    public ProfileFieldEditability Postcode { get; set; }
    public ProfileFieldEditability Height { get; set; }
    public ProfileFieldEditability Weight { get; set; }
    public ProfileFieldEditability Ability { get; set; }
    public ProfileFieldEditability Activity { get; set; }

    public string UploadPhotoGuidance { get; set; }
    /// <summary>
    /// Minimum photo size in pixels; uploads are also resized to these dimensions.
    /// </summary>
    public int PhotoHeight { get; set; }
    public int PhotoWidth { get; set; }
}
