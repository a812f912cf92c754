/*
 * Payment request records: an empty base, an anonymous variant carrying guest details, a top-up
 * variant carrying an order id, and a hosted response carrying a redirect URL.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public record PaymentRequest();
    public record AnonymousPaymentRequest(PayAnonymouslyRequest GuestDetails) : PaymentRequest;
    public record StoredValueTopupPaymentRequest(string OrderId) : PaymentRequest;

    public record HostedPaymentResponse(string RedirectUrl);
}
