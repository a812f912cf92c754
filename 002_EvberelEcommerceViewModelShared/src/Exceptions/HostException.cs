/*
 * Exception that carries an HTTP status code; CreateAsync builds one from a response, reading the
 * whole body as a string to use as the message.
 */
using System.Net;

namespace Evberel.Ecommerce.ViewModel.Shared.Exceptions;

public class HostException : Exception
{
    public HostException(string message, HttpStatusCode statusCode) : base(message)
    {
        StatusCode = statusCode;
    }

    public HttpStatusCode StatusCode { get; set; }

    public static async Task<HostException> CreateAsync(HttpResponseMessage httpResponseMessage)
    {
        HttpStatusCode statusCode = httpResponseMessage.StatusCode;
        return new HostException(await httpResponseMessage.Content.ReadAsStringAsync(), statusCode);
    }
}
