// Stand-in for the maker's framework (TraderX.Core): the files API that the program registers. The
// tree calls none of its members, so it has none.
namespace TraderX.Core.FilesModule.Shared;

public interface IFilesApi
{
}
