namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// The ticket lines of the basket, which belong to no guest.
/// </summary>
public class BasketTicketInfo
{
    public List<TicketLineInfo> Lines { get; set; } = new();
}
