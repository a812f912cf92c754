/*
 * Fetches BootstrapInfo with one GET that has no body, sent through the injected
 * IHttpClientCaller, and returns whatever that caller deserializes; nothing is kept between calls.
 */
using System.Net.Http.Json;
using System.Web;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using TraderX.Core.Shared;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Clients;

public class BootstrapApiClient: IBootstrapApi
{
    private readonly IHttpClientCaller _httpClientCaller;
    public BootstrapApiClient(IHttpClientCaller httpClientCaller)
    {
        _httpClientCaller = httpClientCaller;
    }
    private string enc(object value)
    {
        return HttpUtility.UrlEncode(value.ToString());
    }
    
    public async Task<BootstrapInfo> GetBootstrap()
    {
        return await _httpClientCaller.SendAsync<BootstrapInfo>(HttpMethod.Get, $"/api/ViewModel/BootstrapInfo/Bootstrap");
    }
}
