namespace Evberel.Ecommerce.ViewModel.Shared.Models.Waivers
{
    /// <summary>
    /// None is declared last, so its value is 3, not 0.
    /// </summary>
    public enum WaiverSendMode
    {
        SendToGuestEmail,
        SendToPurchaserEmail,
        SendToAnotherEmail,
        None
    }
}
