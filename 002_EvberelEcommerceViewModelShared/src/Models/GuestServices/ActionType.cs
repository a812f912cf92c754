namespace Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices
{
    /// <summary>
    /// Most actions have a matching Failed member. Values are implicit, so UnknownAction is 22 and
    /// the import pair after it is 23 and 24. The order-progress actions that the guest-services
    /// activity list shows icons for follow from 25.
    /// </summary>
    public enum ActionType
    {
        OrderPlaced,
        OrderPlacementFailed,
        IntegrationQueued,
        IntegrationQueuedFailed,
        ReceiptEmailQueued,
        ReceiptEmailQueuedFailed,
        OrderConfirmationEmailQueued,
        OrderConfirmationEmailQueuedFailed,
        ReceiptEmailSent,
        ReceiptEmailFailed,
        OrderConfirmationEmailSent,
        OrderConfirmationEmailFailed,
        OrderIntegrated,
        OrderIntegrationFailed,
        ReceiptCreated,
        ReceiptCreatedFailed,
        OrderConfirmationCreated,
        OrderConfirmationCreatedFailed,
        OrderConfirmed,
        OrderConfirmationFailed,
        ReservationRescheduled,
        ReservationRescheduleFailed,
        UnknownAction,
        OrderImported,
        OrderImportedFailed,
        OrderPacked,
        OrderUnpacked,
        AwaitingOrderPayment,
        OrderPaymentCancelled,
        OrderPaymentReceived,
        OrderPaymentPaid,
        OrderPosted,
        OrderPacketReceivedNotSent,
        OrderCreated,
        OrderCancelled,
        OrderProcessing,
        OrderCreatedAt,
        OrderUnsubmitted,
        OrderSubmitted,
        OrderPaymentTaken,
        OrderComplete,
        OrderOverdue,
        OrderOverdueCleared,
        OrderUncomplete,
        OrderNotOverdue,
        OrderOverdueReinstalled,
        OrderPacketReceivedAll,
        OrderPacketReceivedNotPosted
    }
}
