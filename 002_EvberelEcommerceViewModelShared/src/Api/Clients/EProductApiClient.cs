/*
 * Reads e-product catalogue data and prices through the view-model API, and each method awaits one
 * IHttpClientCaller call and returns its result. Full product records come back as
 * List<EProductResponse> or EProductWrappedResponse, while the lighter Lite variants come wrapped
 * in EProductLiteWrappedResponse. Ids in path segments are interpolated as plain integers,
 * category ids go through enc into the query, and request models and id lists are posted as
 * bodies. Apart from the caller reference there is no state.
 */
using TraderX.Core.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using System.Net.Http;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients {
    public class EProductApiClient : IEProductApi {
        private readonly IHttpClientCaller _httpClientCaller;
        public EProductApiClient(IHttpClientCaller httpClientCaller) {
            _httpClientCaller = httpClientCaller;
        }        
        
        private string enc(object value) => System.Web.HttpUtility.UrlEncode(value.ToString());
        
        public async Task<List<EProductResponse>> GetAllEProducts() {
            var p = await _httpClientCaller.SendAsync<List<EProductResponse>>(HttpMethod.Get, "/api/ViewModel/EProduct/AllEProducts");
            return p;
        }

        public async Task<EProductWrappedResponse> GetEProductById(int id) {
            // The id goes into the path, so 5 yields "/api/ViewModel/EProduct/EProductById/5".
            // GetEProductLiteById follows the same pattern on its own route.
            var p = await _httpClientCaller.SendAsync<EProductWrappedResponse>(HttpMethod.Get, $"/api/ViewModel/EProduct/EProductById/{id}");
            return p;
        }

        public async Task<decimal> GetPrice(EProductPriceRequest request) {
            // The reply is read directly as a decimal, with no wrapper object around it.
            var p = await _httpClientCaller.SendAsync<EProductPriceRequest,decimal>(HttpMethod.Post, "/api/ViewModel/EProduct/GetPrice",request);
            return p;
        }
        
        public async Task<EProductCategoriesResponse> GetCategories() {
            var p = await _httpClientCaller.SendAsync<EProductCategoriesResponse>(HttpMethod.Get, "/api/ViewModel/EProduct/Categories");
            return p;
        }

        public async Task<List<EProductResponse>> GetEProductsByCategoryId(int categoryId) {
            // categoryId passes through enc, and for an int that is just its text: 12 gives
            // "?categoryId=12".
            var p = await _httpClientCaller.SendAsync<List<EProductResponse>>(HttpMethod.Get, "/api/ViewModel/EProduct/EProductsByCategoryId?categoryId="+enc(categoryId));
            return p;
        }

        public async Task<Response<List<EProductEventResponse>>> GetProductEventsByCoreProductId(EProductEventRequest request) {
            // Takes an EProductEventRequest body and gets back the event list wrapped in Response,
            // not a bare list as in GetAllEProducts.
            var p = await _httpClientCaller.SendAsync<EProductEventRequest,Response<List<EProductEventResponse>>>(HttpMethod.Post, "/api/ViewModel/EProduct/GetProductEventsByCoreProductId",request);
            return p;
        }

        public async Task<EProductLiteWrappedResponse> GetAllEProductLites() {
            var p = await _httpClientCaller.SendAsync<EProductLiteWrappedResponse>(HttpMethod.Get, "/api/ViewModel/EProduct/AllEProductLites");
            return p;
        }
        
        public async Task<EProductLiteWrappedResponse> GetEProductLiteById(int id) {
            var p = await _httpClientCaller.SendAsync<EProductLiteWrappedResponse>(HttpMethod.Get, $"/api/ViewModel/EProduct/EProductLiteById/{id}");
            return p;
        }

        public async Task<EProductLiteWrappedResponse> GetUpSellProductLites(List<int> ids) {
            // The id list is sent as the POST body rather than being encoded into the query
            // string.
            var p = await _httpClientCaller.SendAsync<List<int>,EProductLiteWrappedResponse>(HttpMethod.Post, $"/api/ViewModel/EProduct/GetUpSellProductLites", ids);
            return p;
        }
        
        public async Task<EProductLiteWrappedResponse> GetEProductLitesByCategoryId(int categoryId) {
            var p = await _httpClientCaller.SendAsync<EProductLiteWrappedResponse>(HttpMethod.Get, "/api/ViewModel/EProduct/GetEProductLitesByCategoryId?categoryId="+enc(categoryId));
            return p;
        }

        public async Task<Response<EProductAgeGroupResponse>> GetAgeGroupRulesForCoreProducts(EProductAgeGroupRequest request) {
            // Posts to the GetAgeGroupIdsForCoreProducts route, and that route name, not the
            // method name, is what the server side is matched on.
            var p = await _httpClientCaller.SendAsync<EProductAgeGroupRequest,Response<EProductAgeGroupResponse>>(HttpMethod.Post, "/api/ViewModel/EProduct/GetAgeGroupIdsForCoreProducts",request);
            return p;
        }

    }
}
