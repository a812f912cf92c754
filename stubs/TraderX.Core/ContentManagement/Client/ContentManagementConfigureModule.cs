// Stand-in for the maker's framework (TraderX.Core): the content-management client module.
using Microsoft.Extensions.DependencyInjection.Extensions;
using TraderX.Core.ContentManagement.Shared.Services;
using TraderX.Core.Shared.ClientModuleConfiguration;

namespace TraderX.Core.ContentManagement.Client;

/// <summary>
/// Registers what TraderLayout and ContentSlot need. The app registers the ILayoutComponent,
/// IDataSourcePropertyHandler and IRenderPropertyHandler implementations itself.
/// </summary>
public class ContentManagementConfigureModule : IClientConfigureModule
{
    public string ModuleName => "ContentManagement";

    public string ShortDescription => "Content-managed layouts and slots";

    public void Configure(ClientConfigurationBuilder builder)
    {
        builder.Services.TryAddScoped<IContentManagementApi, ContentManagementApiClient>();
        builder.Services.TryAddScoped<ContentManagementService>();
    }
}
