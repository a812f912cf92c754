namespace Evberel.Ecommerce.ViewModel.Shared.Models.MessagingService;

/// <summary>
/// Broadcast when an operator takes over a basket; only the operator whose user id is
/// OperatorIdToRemove acts on it.
/// </summary>
public class OperatorSessionHandover
{
    public string OrderReference { get; set; }
    public string OperatorIdToRemove { get; set; }
    /// <summary>
    /// Name of the operator taking over.
    /// </summary>
    public string OperatorName { get; set; }
}
