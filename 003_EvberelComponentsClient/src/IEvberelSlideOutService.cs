using Evberel.Components.Client;

namespace Evberel.Components.Shared;

/// <summary>
/// Opens and closes the side panel. EvberelSlideOutProvider listens to both events.
/// </summary>
public interface IEvberelSlideOutService
{
    event EventHandler<SlideOutRequestSource> SlideOutRequested;
    event EventHandler<SlideOutCloseRequest> SlideOutCloseRequested;

    /// <summary>
    /// Completes when the panel closes; with no provider listening it never completes.
    /// </summary>
    Task<SlideOutResult> OpenAsync(SlideOutRequest request);

    /// <summary>
    /// Opens the panel without waiting for it to close.
    /// </summary>
    void Open(SlideOutRequest request);

    void ForceClose(SlideOutCloseRequest closeRequest);
}
