/*
 * Checkout waiver contract. Waivers are listed and validated as a CheckoutWaiverResponse and are
 * fetched and signed by integer guest waiver id. Guest emails are recorded or validated in batches
 * of SendGuestWaiverEmailRequest, and SkipWaivers takes no arguments.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface ICheckoutWaiverApi
{
    Task<CheckoutWaiverResponse> GetCheckoutWaivers();
    Task<Response<bool>> RecordGuestWaiverEmails(IList<SendGuestWaiverEmailRequest> requests);
    Task<CheckoutWaiverResponse> ValidateGuestWaivers(IList<SendGuestWaiverEmailRequest> requests);
    Task<WaiverSignDetails> GetCheckoutWaiver(int guestWaiverId);
    Task<Response<bool>> SignOffWaiver(int guestWaiverId, WaiverSignDetails waiver);
    Task<Response<bool>> SkipWaivers();
}
