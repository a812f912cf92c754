using System.Net;
using System.Text.Json;

namespace Evberel.Ecommerce.ViewModel.Shared.Exceptions;

/// <summary>
/// A 400 response, or a client-side check that failed in the same way. ErrorResponse is never
/// null and always has at least one error.
/// </summary>
public class BadRequestException : HostException
{
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// The message may be an ErrorResponse body in JSON, which is then used as it is (with its
    /// Message as the exception message). Any other text becomes a single error carrying that
    /// text.
    /// </summary>
    public BadRequestException(string message) : this(ParseErrorResponse(message))
    {
    }

    private BadRequestException(ErrorResponse errorResponse)
        : base(errorResponse.Message, HttpStatusCode.BadRequest)
    {
        ErrorResponse = errorResponse;
    }

    public ErrorResponse ErrorResponse { get; }

    private static ErrorResponse ParseErrorResponse(string message)
    {
        ErrorResponse parsed = null;
        if (!string.IsNullOrWhiteSpace(message) && message.TrimStart().StartsWith('{'))
        {
            try
            {
                parsed = JsonSerializer.Deserialize<ErrorResponse>(message, JsonOptions);
            }
            catch (JsonException)
            {
                parsed = null;
            }
        }

        if (parsed?.Errors != null && parsed.Errors.Count > 0)
        {
            parsed.StatusCode = (int)HttpStatusCode.BadRequest;
            parsed.Message ??= parsed.Errors[0].Message;
            return parsed;
        }

        var text = parsed?.Message ?? message;
        return new ErrorResponse
        {
            Message = text,
            StatusCode = (int)HttpStatusCode.BadRequest,
            Errors = new List<ErrorMessage> { new ErrorMessage { Message = text } }
        };
    }
}
