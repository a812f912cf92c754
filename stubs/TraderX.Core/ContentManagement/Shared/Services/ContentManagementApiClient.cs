// Stand-in for the maker's framework (TraderX.Core): the content-management calls to the server.
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.Shared;

namespace TraderX.Core.ContentManagement.Shared.Services;

public class ContentManagementApiClient : IContentManagementApi
{
    private readonly IHttpClientCaller _httpClientCaller;

    public ContentManagementApiClient(IHttpClientCaller httpClientCaller)
    {
        _httpClientCaller = httpClientCaller;
    }

    public Task<ContentResponse> GetLayout(string scope) =>
        _httpClientCaller.SendAsync<ContentResponse>(HttpMethod.Get, "/api/ContentManagement/Layout?scope=" + Uri.EscapeDataString(scope ?? ""));

    public Task<ContentResponse> GetSlot(string scope, string dataSource)
    {
        var url = "/api/ContentManagement/Slot?scope=" + Uri.EscapeDataString(scope ?? "");
        if (!string.IsNullOrEmpty(dataSource))
            url += "&dataSource=" + Uri.EscapeDataString(dataSource);
        return _httpClientCaller.SendAsync<ContentResponse>(HttpMethod.Get, url);
    }
}
