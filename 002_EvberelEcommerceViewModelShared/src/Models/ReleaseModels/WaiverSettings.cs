namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

/// <summary>
/// Texts of the waiver steps, and whether the account has a waiver management tab.
/// </summary>
public class WaiverSettings
{
    public bool GuestProfileWaiverManagementTab { get; set; }
    public string WaiverDisclaimerText { get; set; }
    public string WaiverSkipText { get; set; }
    public string WaiverYouMustSignText { get; set; }
    public string WaiverYouMaySignText { get; set; }
    public string WaiverOthersMustSignText { get; set; }
    public string WaiverGuestServicesInfoText { get; set; }
}
