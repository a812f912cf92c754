// Stand-in for the maker's framework (TraderX.Core): the SEO calls to the server.
using TraderX.Core.SEOModule.Shared.Models;
using TraderX.Core.Shared;

namespace TraderX.Core.SEOModule.Shared.Services.Clients;

public class SEOApiClient : ISEOApi
{
    private readonly IHttpClientCaller _httpClientCaller;

    public SEOApiClient(IHttpClientCaller httpClientCaller)
    {
        _httpClientCaller = httpClientCaller;
    }

    public Task<SEOResponse> GetSEO(string scope, string name)
    {
        var url = "/api/SEO?scope=" + Uri.EscapeDataString(scope ?? "");
        if (!string.IsNullOrEmpty(name))
            url += "&name=" + Uri.EscapeDataString(name);
        return _httpClientCaller.SendAsync<SEOResponse>(HttpMethod.Get, url);
    }
}
