// Stand-in for the maker's framework (TraderX.Core): asks the server what stands in a layout or slot.
using TraderX.Core.ContentManagement.Shared.Models;

namespace TraderX.Core.ContentManagement.Shared.Services;

public interface IContentManagementApi
{
    Task<ContentResponse> GetLayout(string scope);

    Task<ContentResponse> GetSlot(string scope, string dataSource);
}
