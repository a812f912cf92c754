namespace Evberel.Ecommerce.ViewModel.Shared.Models.Waivers
{
    /// <summary>
    /// None is declared after the three send modes, so its value is 3, not 0. CopyOnly (4) sends only
    /// the signed copy. The other names are the ones the checkout and account screens use for the
    /// same three modes.
    /// </summary>
    public enum WaiverSendMode
    {
        SendToGuestEmail,
        SendToPurchaserEmail,
        SendToAnotherEmail,
        None,
        CopyOnly,
        SendToGuest = SendToGuestEmail,
        SendToPurchaser = SendToPurchaserEmail,
        SendToMe = SendToPurchaserEmail,
        SendToEmail = SendToAnotherEmail,
        EmailAnother = SendToAnotherEmail
    }
}
