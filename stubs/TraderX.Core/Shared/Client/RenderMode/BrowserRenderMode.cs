// Stand-in for the maker's framework (TraderX.Core): the render mode taken from the runtime.
namespace TraderX.Core.Shared.Client.RenderMode;

public class BrowserRenderMode : IRenderMode
{
    public RenderMode RenderMode { get; } = OperatingSystem.IsBrowser() ? RenderMode.Client : RenderMode.Server;
}
