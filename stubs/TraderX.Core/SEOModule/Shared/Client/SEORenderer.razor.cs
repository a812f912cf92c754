// Stand-in for the maker's framework (TraderX.Core): the title and meta tags of an SEO scope, from the server.
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.SEOModule.Shared.Models;
using TraderX.Core.SEOModule.Shared.Services;

namespace TraderX.Core.SEOModule.Shared.Client;

/// <summary>
/// Asks the server for the SEO of Scope (and Name, e.g. a product id) and writes it to the document
/// head through PageTitle and HeadContent. Without a Scope, the routed page's [SEOHint] is used.
/// </summary>
public partial class SEORenderer
{
    private SEOResponse _seo;
    private string _loadedKey;
    private int _version;

    [Parameter] public string Scope { get; set; }

    [Parameter] public string Name { get; set; }

    [CascadingParameter] private RouteData RouteData { get; set; }

    [Inject] private ISEOApi SEOApi { get; set; }

    [Inject] private ILogger<SEORenderer> Logger { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        var scope = !string.IsNullOrWhiteSpace(Scope) ? Scope : RouteData?.PageType.GetCustomAttribute<SEOHintAttribute>()?.Scope;
        var key = scope + "\n" + Name;
        if (key == _loadedKey)
            return;
        _loadedKey = key;
        var version = ++_version;
        if (string.IsNullOrWhiteSpace(scope))
        {
            _seo = null;
            return;
        }

        SEOResponse seo;
        try
        {
            seo = await SEOApi.GetSEO(scope, Name);
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Loading the SEO of {Scope} failed.", scope);
            seo = null;
        }

        // Parameters may have changed while loading; only the latest answer counts.
        if (version == _version)
            _seo = seo;
    }
}
