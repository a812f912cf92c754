namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// An error or warning the server attached to the basket or one of its lines.
/// </summary>
public class ValidationInfo
{
    public string Type { get; set; }
    public string Message { get; set; }
}
