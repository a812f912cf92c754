
/*
 * Holds the outcome of a basket change for callers.
 */
namespace Evberel.Ecommerce.Client.State.Services;

/// <summary>
/// Only PromptBanner is required; Status defaults to NoError when omitted.
/// </summary>
public record ModifiedBasketResult(bool PromptBanner, BasketStatus Status = BasketStatus.NoError, string Reason = "");
