using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Evberel.Ecommerce.ViewModel.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Exceptions;
using TraderX.Core.Shared;

namespace Evberel.Ecommerce.Client.Services;

/// <summary>
/// The API clients' HTTP caller over the injected "API" HttpClient. Bodies are JSON with the web
/// defaults (camelCase names, case-insensitive reading) and dates as "yyyy-MM-dd". A 400 answer
/// becomes a BadRequestException carrying the server's error list; any other failure status a
/// HostException with the status code and the body as its message.
/// </summary>
public class EvberelHttpClientCaller : IHttpClientCaller
{
    private static readonly JsonSerializerOptions JsonOptions = CreateJsonOptions();

    private readonly HttpClient _httpClient;

    public EvberelHttpClientCaller(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<TResponse> SendAsync<TResponse>(HttpMethod method, string url)
    {
        using var request = new HttpRequestMessage(method, url);
        return await SendAndRead<TResponse>(request);
    }

    public async Task<TResponse> SendAsync<TRequest, TResponse>(HttpMethod method, string url, TRequest request)
    {
        using var message = new HttpRequestMessage(method, url)
        {
            Content = JsonContent.Create(request, options: JsonOptions)
        };
        return await SendAndRead<TResponse>(message);
    }

    public async Task SendWithoutResponseAsync(HttpMethod method, string url)
    {
        using var request = new HttpRequestMessage(method, url);
        using var response = await _httpClient.SendAsync(request);
        await EnsureSuccess(response);
    }

    private async Task<TResponse> SendAndRead<TResponse>(HttpRequestMessage request)
    {
        using var response = await _httpClient.SendAsync(request);
        await EnsureSuccess(response);

        // An empty answer (204, or 200 with no body) reads as the type's default.
        var body = await response.Content.ReadAsStringAsync();
        if (string.IsNullOrWhiteSpace(body))
            return default;

        return JsonSerializer.Deserialize<TResponse>(body, JsonOptions);
    }

    private static async Task EnsureSuccess(HttpResponseMessage response)
    {
        if (response.IsSuccessStatusCode)
            return;

        if (response.StatusCode == HttpStatusCode.BadRequest)
            throw new BadRequestException(await response.Content.ReadAsStringAsync());

        throw await HostException.CreateAsync(response);
    }

    private static JsonSerializerOptions CreateJsonOptions()
    {
        var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        options.Converters.Add(new DateOnlyJsonConverterSystemText());
        return options;
    }
}
