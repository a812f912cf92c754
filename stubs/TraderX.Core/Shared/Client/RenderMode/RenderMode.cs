// Stand-in for the maker's framework (TraderX.Core): where the app is rendering right now.
namespace TraderX.Core.Shared.Client.RenderMode;

public enum RenderMode
{
    /// <summary>
    /// Prerendered on the server, before the browser takes over.
    /// </summary>
    Server,

    /// <summary>
    /// Running in the browser as WebAssembly.
    /// </summary>
    Client
}
