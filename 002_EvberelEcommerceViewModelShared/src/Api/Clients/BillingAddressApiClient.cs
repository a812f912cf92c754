/*
 * Reads and replaces the guest billing address through the view-model API, passing each request to
 * the injected IHttpClientCaller. GetBillingAddressInfo sends a GET with no body, while
 * UpdateBillingAddressInfo sends the whole GuestBillingAddressInfo as a PUT body. Both results are
 * typed as nullable, so callers must handle a null reply.
 */
using System.Net.Http.Json;
using System.Web;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using TraderX.Core.Shared;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients;

public class BillingAddressApiClient: IBillingAddressApi
{
    private readonly IHttpClientCaller _httpClientCaller;
    public BillingAddressApiClient(IHttpClientCaller httpClientCaller)
    {
        _httpClientCaller = httpClientCaller;
    }
    private string enc(object value)
    {
        return HttpUtility.UrlEncode(value.ToString());
    }
    
    public async Task<GuestBillingAddressInfo?>UpdateBillingAddressInfo(GuestBillingAddressInfo request)
    {
        return await _httpClientCaller.SendAsync<GuestBillingAddressInfo,GuestBillingAddressInfo?>(HttpMethod.Put, $"/api/ViewModel/BillingAddress/Update",request);
    }

    public async Task<GuestBillingAddressInfo?> GetBillingAddressInfo()
    {
        return await _httpClientCaller.SendAsync<GuestBillingAddressInfo?>(HttpMethod.Get, $"/api/ViewModel/BillingAddress/Get");
    }
}
