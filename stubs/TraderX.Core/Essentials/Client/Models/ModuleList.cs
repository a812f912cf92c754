// Stand-in for the maker's framework (TraderX.Core): the client modules that the program brings
// in, in order.
using TraderX.Core.Shared.ClientModuleConfiguration;

namespace TraderX.Core.Essentials.Client.Models;

public class ModuleList
{
    private readonly List<Type> _modules = new();

    public IReadOnlyList<Type> Modules => _modules;

    public ModuleList Add<TModule>() where TModule : IClientConfigureModule, new()
    {
        if (!_modules.Contains(typeof(TModule)))
            _modules.Add(typeof(TModule));
        return this;
    }
}
