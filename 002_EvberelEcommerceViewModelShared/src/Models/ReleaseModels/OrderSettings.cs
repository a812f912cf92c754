namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

/// <summary>
/// Texts of the order confirmation page.
/// </summary>
public class OrderSettings
{
    public string OrderConfirmationPageTitle { get; set; }
    public string OrderConfirmationPageMessage { get; set; }
    public string OrderConfirmationPageReservationMessage { get; set; }
}
