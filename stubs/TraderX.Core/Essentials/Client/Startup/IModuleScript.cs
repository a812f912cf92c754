// Stand-in for the maker's framework (TraderX.Core): browser-side code that a module brings; the
// Bootstrapper loads every registered one when the app starts.
namespace TraderX.Core.Essentials.Client.Startup;

public interface IModuleScript
{
    /// <summary>
    /// Loads the script into the page; loading it again does no harm.
    /// </summary>
    Task Load();
}
