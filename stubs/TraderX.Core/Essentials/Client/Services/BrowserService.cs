// Stand-in for the maker's framework (TraderX.Core): the browser helper service that the program
// registers. The tree calls none of its members, so it has none.
namespace TraderX.Core.Essentials.Client.Services;

public class BrowserService
{
}
