namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// The basket after a change. PlaceholderErrors holds, per guest reference, the errors that stopped
/// a product being added for that guest.
/// </summary>
public class BasketResponse : IResponse<BasketInfo>
{
    public BasketInfo Result { get; set; }
    public List<string> Errors { get; set; } = new();
    public Dictionary<Guid, IEnumerable<string>> PlaceholderErrors { get; set; } = new();

    /// <summary>
    /// A response can carry the basket and still fail, when general or per-guest errors are set.
    /// </summary>
    public bool Success => Result != null
        && (Errors == null || !Errors.Any())
        && (PlaceholderErrors == null || !PlaceholderErrors.Any());
}
