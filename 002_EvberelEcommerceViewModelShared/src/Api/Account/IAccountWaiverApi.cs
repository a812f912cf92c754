/*
 * Account waiver contract, implemented by AccountWaiverApiClient. It offers a boolean check and a
 * full list for unsigned waivers and a paged search for signed ones. Its two email sends share
 * SendGuestWaiverEmailRequest as input and Response<bool> as output.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account;

public interface IAccountWaiverApi
{
    Task<bool> GuestHasUnsignedWaivers();
    Task<List<WaiverListInfo>> GetUnsignedWaivers();
    Task<SearchResult<WaiverListInfo>> SearchSignedWaivers(SearchReaderRequest request);
    Task<Response<bool>> SendWaiverSigningRequestEmail(SendGuestWaiverEmailRequest request);
    Task<Response<bool>> SendWaiverCopyEmail(SendGuestWaiverEmailRequest request);
}
