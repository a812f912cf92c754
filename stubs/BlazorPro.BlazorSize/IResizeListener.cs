// Stand-in for the BlazorPro.BlazorSize package, which the registry here does not serve: window resize notifications.
namespace BlazorPro.BlazorSize;

public interface IResizeListener
{
    /// <summary>
    /// Raised with the new window size after the window is resized, at most a few times a second.
    /// The browser is listened to only while this has subscribers.
    /// </summary>
    event EventHandler<BrowserWindowSize> OnResized;
}
