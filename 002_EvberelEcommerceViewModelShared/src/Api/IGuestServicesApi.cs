/*
 * Guest services contract covering order lookup and search, order activity history and order
 * actions. Resending the confirmation or receipt email and retrying integration each return the
 * order's activity list. It also searches guest baskets and core guests, sets a basket's lead
 * guest, and lists the payments on the current guest basket. GetOrder takes its order reference as
 * a plain string.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IGuestServicesApi
{
    Task<OrderInfo> GetOrder(string request);
    Task<SearchResult<OrderListInfo>> SearchOrders(SearchReaderRequest request);
    Task<List<OrderActivityInfo>> GetOrderActivities(string orderRef);
    Task<List<OrderActivityInfo>> ResendConfirmationEmail(int orderId, string recipientEmail, string orderRef);
    Task<List<OrderActivityInfo>> ResendReceiptEmail(int orderId, string recipientEmail, string orderRef);
    Task<List<OrderActivityInfo>> RetryOrderIntegration(int orderId, string orderRef);
    Task<List<string>> GetOrderActions(int orderId);
    Task<SearchResult<BasketSearchIndexInfo>> SearchGuestBaskets(SearchReaderRequest request);
    Task<SearchResult<SimpleGuestProfile>> SearchCoreGuests(SearchReaderRequest request);
    Task<BasketInfo> SetBasketLeadGuest(int leadGuestId);
    Task<IEnumerable<PaymentInfo>> ListCurrentGuestBasketPayments();
}
