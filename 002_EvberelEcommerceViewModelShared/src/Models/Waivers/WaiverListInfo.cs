namespace Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

/// <summary>
/// A row of the account's waiver lists (unsigned and signed).
/// </summary>
public class WaiverListInfo
{
    public int Id { get; set; }
    public string WaiverName { get; set; }
    public int SubjectGuestId { get; set; }
    public string SubjectGuestName { get; set; }
    public string SubjectContactEmailMasked { get; set; }
    public WaiverSigningPermission SigningPermission { get; set; }
    public bool AuthorizedToReviewSignedWaiver { get; set; }
    public DateOnly? DateIssued { get; set; }
    public DateOnly? DateSigned { get; set; }
}
