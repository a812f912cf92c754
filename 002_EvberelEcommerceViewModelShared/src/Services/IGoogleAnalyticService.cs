/*
 * Contract for sending one GoogleAnalyticEvent asynchronously, returning a ValueTask.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Services;

public interface IGoogleAnalyticService
{
    ValueTask CreateEvent(GoogleAnalyticEvent analyticEvent);
}
