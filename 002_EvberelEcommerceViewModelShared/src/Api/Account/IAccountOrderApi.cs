/*
 * Account order contract: fetch one order by a string locator, search orders into a
 * SearchResult<OrderListInfo>, and read reservations per line from a GuestLineReservationsRequest.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account;

public interface IAccountOrderApi
{
    Task<OrderInfo> GetOrder(string locator);
    Task<SearchResult<OrderListInfo>> SearchOrders(SearchReaderRequest request);
    Task<GuestLineReservationsInfo> GetLineReservations(GuestLineReservationsRequest request);
}
