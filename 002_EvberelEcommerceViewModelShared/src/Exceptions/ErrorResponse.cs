/*
 * Shape of an error reply: an overall message and status code, plus a list of individual messages,
 * each optionally named.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Exceptions;

public class ErrorResponse
{
    public string Message { get; set; }
    public int StatusCode { get; set; }
    public List<ErrorMessage> Errors { get; set; }
}

public class ErrorMessage
{
    public string Message { get; set; }
    public string? Name { get; set; }
}
