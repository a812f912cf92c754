// Stand-in for the maker's framework (TraderX.Core): tells components which render mode is running.
namespace TraderX.Core.Shared.Client.RenderMode;

public interface IRenderMode
{
    RenderMode RenderMode { get; }
}
