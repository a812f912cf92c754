// Stand-in for the maker's framework (TraderX.Core): the client of IImagesManagementApi (no members called).
namespace TraderX.Core.ImagesModule.Shared;

public class ImagesManagementApiClient : IImagesManagementApi
{
}
