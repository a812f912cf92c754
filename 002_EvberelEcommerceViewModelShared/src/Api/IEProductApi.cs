/*
 * Product catalogue contract with two shapes of data. Full products come back as a bare
 * List<EProductResponse>, except the lookup by id, which is wrapped. Lite products come back in an
 * EProductLiteWrappedResponse for every lookup: all, by id, by category or by up-sell ids. Pricing
 * returns a bare decimal, and events and age group rules arrive in Response wrappers.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IEProductApi
{
    Task<List<EProductResponse>> GetAllEProducts();
    Task<EProductWrappedResponse> GetEProductById(int id);
    Task<List<EProductResponse>> GetEProductsByCategoryId(int categoryId);
    Task<EProductLiteWrappedResponse> GetAllEProductLites();
    Task<EProductLiteWrappedResponse> GetEProductLiteById(int id);
    Task<EProductLiteWrappedResponse> GetEProductLitesByCategoryId(int categoryId);
    Task<EProductLiteWrappedResponse> GetUpSellProductLites(List<int> ids);
    Task<decimal> GetPrice(EProductPriceRequest request);
    Task<EProductCategoriesResponse> GetCategories();
    Task<Response<List<EProductEventResponse>>> GetProductEventsByCoreProductId(EProductEventRequest request);
    Task<Response<EProductAgeGroupResponse>> GetAgeGroupRulesForCoreProducts(EProductAgeGroupRequest request);
}
