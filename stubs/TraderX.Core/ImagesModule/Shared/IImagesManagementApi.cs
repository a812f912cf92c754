// Stand-in for the maker's framework (TraderX.Core): the images API that the program registers. The
// tree calls none of its members, so it has none.
namespace TraderX.Core.ImagesModule.Shared;

public interface IImagesManagementApi
{
}
