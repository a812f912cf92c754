namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// An add-on bought with a ticket or guest line.
/// </summary>
public class AddOnLineInfo : BasketLineInfo
{
    public int AddonId { get; set; }
    public int EProductId { get; set; }
}
