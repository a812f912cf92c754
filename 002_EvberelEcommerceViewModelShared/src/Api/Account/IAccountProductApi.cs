/*
 * Searches guest products with a SearchReaderRequest and returns a SearchResult<GuestProductInfo>.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account;

public interface IAccountProductApi
{
    Task<SearchResult<GuestProductInfo>> SearchGuestProducts(SearchReaderRequest request);
}
