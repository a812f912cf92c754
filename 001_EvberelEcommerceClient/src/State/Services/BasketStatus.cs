namespace Evberel.Ecommerce.Client.State.Services;

/// <summary>
/// Outcome of a basket change; an Error result is shown as a warning banner.
/// </summary>
public enum BasketStatus
{
    NoError,
    Error,
}
