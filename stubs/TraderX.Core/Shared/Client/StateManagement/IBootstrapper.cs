// Stand-in for the maker's framework (TraderX.Core): prepares the framework when the app starts.
namespace TraderX.Core.Shared.Client.StateManagement;

public interface IBootstrapper
{
    Task Bootstrap();
}
