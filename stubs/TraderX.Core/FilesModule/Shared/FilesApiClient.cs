// Stand-in for the maker's framework (TraderX.Core): the client of IFilesApi (no members called).
namespace TraderX.Core.FilesModule.Shared;

public class FilesApiClient : IFilesApi
{
}
