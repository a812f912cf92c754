namespace Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;

/// <summary>
/// The staged top-up order, whose id the payment provider then captures.
/// </summary>
public class StageStoredValueResponse
{
    public string StagedOrderId { get; set; }
    public List<string> Errors { get; set; } = new();

    public bool Success => !string.IsNullOrEmpty(StagedOrderId) && (Errors == null || !Errors.Any());
}
