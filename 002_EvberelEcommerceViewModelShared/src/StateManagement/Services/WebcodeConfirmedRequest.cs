namespace Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;

/// <summary>
/// A guest confirmed by web code, with the relationship chosen for them.
/// </summary>
public class WebcodeConfirmedRequest
{
    public string WebCode { get; set; }
    public int RelationshipId { get; set; }
}
