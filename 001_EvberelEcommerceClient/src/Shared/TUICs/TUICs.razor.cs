/*
 * Declares a part of the partial ProductStampHero layout component that receives a culture
 * provider and a string localizer through Blazor dependency injection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.Shared.TUICs;

public partial class ProductStampHero : ILayoutComponent
{
    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    [Inject]
    private IStringLocalizer<ProductStampHero> _locatilzier { get; set; }
}
