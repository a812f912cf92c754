/*
 * Serves the site root in the main layout with an SEO hint, and injects only a localizer for its
 * markup.
 */
using Evberel.Ecommerce.Client.Shared.Layouts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.SEOModule.Shared.Helpers;

namespace Evberel.Ecommerce.Client.Pages;

[Route("/")]
[SEOHint("Index")]
[Layout(typeof(MainLayout))]
public partial class Index : ComponentBase
{
    [Inject] private IStringLocalizer<Index> _localizer { get; set; }
}
