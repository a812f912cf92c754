/*
 * Page served for any path under /shop/content in ContentLayout; the routed path is stored only
 * after passing through ServiceHelpers.Slugify.
 */
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Microsoft.AspNetCore.Components;
using TraderX.Core.ContentManagement.Shared.Components.Content;

namespace Evberel.Ecommerce.Client.Pages.Shop;

[Layout(typeof(ContentLayout))]
[Route("/shop/content/{*routePath}")]
public partial class Content
{
    private string? _route;

    [Parameter]
    public string? RoutePath
    {
        get => _route;
        // The getter returns the converted value, not the raw route text.
        set => _route = ServiceHelpers.Slugify(value);
    }
}
