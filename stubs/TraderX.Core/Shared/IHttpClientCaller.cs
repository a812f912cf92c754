// Stand-in for the maker's framework (TraderX.Core): the HTTP caller interface that the API clients use.
namespace TraderX.Core.Shared;

public interface IHttpClientCaller
{
    Task<TResponse> SendAsync<TResponse>(HttpMethod method, string url);

    Task<TResponse> SendAsync<TRequest, TResponse>(HttpMethod method, string url, TRequest request);

    Task SendWithoutResponseAsync(HttpMethod method, string url);
}
