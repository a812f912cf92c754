/*
 * Exposes guest-services operations: looking up and searching orders, reading their activity logs
 * and available actions, searching baskets and core guests, setting a basket's lead guest and
 * listing basket payments. String and int arguments are URL-encoded into query strings with enc.
 * SearchReaderRequest objects are posted as bodies and come back as a SearchResult of the matching
 * type. Each method awaits one request on the injected IHttpClientCaller and returns its result,
 * and the caller reference is the only state.
 */
using TraderX.Core.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System.Net.Http;
using TraderX.Core.SearchReaderPattern;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients {
    public class GuestServicesApiClient : IGuestServicesApi {
        private readonly IHttpClientCaller _httpClientCaller;
        public GuestServicesApiClient(IHttpClientCaller httpClientCaller) {
            _httpClientCaller = httpClientCaller;
        }        
        
        private string enc(object value) => System.Web.HttpUtility.UrlEncode(value.ToString());
        
        public async Task<OrderInfo> GetOrder(string request) {
            // The parameter named request is a string sent encoded as the query value "request"; a
            // null string throws in enc before the call.
            var p = await _httpClientCaller.SendAsync<OrderInfo>(HttpMethod.Get, "/api/ViewModel/GuestServices/Order?request="+enc(request));
            return p;
        }

        public async Task<SearchResult<OrderListInfo>> SearchOrders(SearchReaderRequest request) {
            var p = await _httpClientCaller.SendAsync<SearchReaderRequest,SearchResult<OrderListInfo>>(HttpMethod.Post, "/api/ViewModel/GuestServices/SearchOrders",request);
            return p;
        }
        
        public async Task<List<OrderActivityInfo>> GetOrderActivities(string orderRef) {
            // orderRef is encoded, so a reference containing "&" or spaces stays a single query
            // value.
            var p = await _httpClientCaller.SendAsync<List<OrderActivityInfo>>(HttpMethod.Get, "/api/ViewModel/GuestServices/OrderActivities?orderRef="+enc(orderRef));
            return p;
        }
        
        public async Task<List<OrderActivityInfo>> ResendConfirmationEmail(int orderId, string recipientEmail, string orderRef) {
            var p = await _httpClientCaller.SendAsync<List<OrderActivityInfo>>(HttpMethod.Post, $"/api/ViewModel/GuestServices/ResendConfirmationEmail?orderId={enc(orderId)}&recipientEmail={enc(recipientEmail)}&orderRef={enc(orderRef)}");
            return p;
        }

        public async Task<List<OrderActivityInfo>> ResendReceiptEmail(int orderId, string recipientEmail, string orderRef) {
            // Uses the same query layout as ResendConfirmationEmail, posted to the receipt route.
            var p = await _httpClientCaller.SendAsync<List<OrderActivityInfo>>(HttpMethod.Post, $"/api/ViewModel/GuestServices/ResendReceiptEmail?orderId={enc(orderId)}&recipientEmail={enc(recipientEmail)}&orderRef={enc(orderRef)}");
            return p;
        }

        public async Task<List<OrderActivityInfo>> RetryOrderIntegration(int orderId, string orderRef) {
            // The $ prefix has no placeholders here; the values are joined by concatenation, each
            // through enc.
            var p = await _httpClientCaller.SendAsync<List<OrderActivityInfo>>(HttpMethod.Post, $"/api/ViewModel/GuestServices/RetryOrderIntegration?orderId="+enc(orderId)+"&orderRef="+enc(orderRef));
            return p;
        }
        
        public async Task<List<string>> GetOrderActions(int orderId) {
            // A GET whose reply is a plain list of strings naming the order's actions.
            var p = await _httpClientCaller.SendAsync<List<string>>(HttpMethod.Get, "/api/ViewModel/GuestServices/GetOrderActions?orderId="+enc(orderId));
            return p;
        }

        public async Task<SearchResult<BasketSearchIndexInfo>> SearchGuestBaskets(SearchReaderRequest request) {
            var p = await _httpClientCaller.SendAsync<SearchReaderRequest,SearchResult<BasketSearchIndexInfo>>(HttpMethod.Post, "/api/ViewModel/GuestServices/SearchGuestBaskets",request);
            return p;
        }

        public async Task<SearchResult<Models.SimpleGuestProfile>> SearchCoreGuests(SearchReaderRequest request) {
            var p = await _httpClientCaller.SendAsync<SearchReaderRequest,SearchResult<Models.SimpleGuestProfile>>(HttpMethod.Post, "/api/ViewModel/GuestServices/SearchCoreGuests",request);
            return p;
        }
        
        public async Task<BasketInfo> SetBasketLeadGuest(int leadGuestId) {
            // A POST with only leadGuestId in the query; the reply is the resulting BasketInfo.
            var p = await _httpClientCaller.SendAsync<BasketInfo>(HttpMethod.Post, "/api/ViewModel/GuestServices/SetBasketLeadGuest?leadGuestId="+enc(leadGuestId));
            return p;
        }

        public async Task<IEnumerable<PaymentInfo>> ListCurrentGuestBasketPayments() {            
            // Uses POST with neither body nor query and reads the reply as an
            // IEnumerable<PaymentInfo>.
            var p = await _httpClientCaller.SendAsync<IEnumerable<PaymentInfo>>(HttpMethod.Post, "/api/ViewModel/GuestServices/ListCurrentGuestBasketPayments");
            return p;
        }

    }
}
