/*
 * Adds product-page meta tags for search engines, Open Graph and Twitter cards to the document
 * head. These are built from Product plus the host URL and site name, which are read from the
 * bootstrap service once at initialization. Every time parameters are set, the SEO values are
 * rebuilt from the product's own SEO data, and each missing or blank field falls back to a general
 * product field. The tags are emitted inside the Server fragment of OnRender, and only when both a
 * product and the derived SEO values exist.
 */
using System.Threading.Tasks;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using TraderX.Core.Shared.Client.RenderMode;
using BootstrapService = Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services.BootstrapService;
using Task = System.Threading.Tasks.Task;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;

public class ProductSEORenderer : ComponentBase
{
    [Parameter]
    public EProductResponse Product { get; set; }

    /// <summary>
    /// This is built from Product in OnParametersSet. It stays null until the first parameter pass
    /// with a non-null Product, so any render before that emits no tags.
    /// </summary>
    private EProductSEOResponse _seo;

    /// <summary>
    /// These come from the bootstrap settings and may be null if the bootstrap data or its Settings
    /// are missing. A null host URL leaves the og:url and twitter:url values starting with
    /// "/shop/product/".
    /// </summary>
    private string _hostUrl;
    private string _siteName;

    [Inject] private BootstrapService _bootstrapService { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<OnRender>(0);
        __builder.AddAttribute(1, "Server", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            // Both checks are needed. _seo may still be null on a render before parameters are
            // processed. When Product later becomes null, _seo keeps its old value, so checking
            // Product stops tags for the previous product from being rendered.
            if (Product != null && _seo != null)
            {
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(2);
                __builder2.AddAttribute(3, "Name", "keywords");
                __builder2.AddAttribute(4, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_seo.Keywords));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(5, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(6);
                __builder2.AddAttribute(7, "Name", "title");
                __builder2.AddAttribute(8, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_seo.Title));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(9, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(10);
                __builder2.AddAttribute(11, "Name", "description");
                __builder2.AddAttribute(12, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_seo.Description));
                __builder2.CloseComponent();

                // The Open Graph tags use the property attribute rather than name, and og:type is
                // always "product".
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(13);
                __builder2.AddAttribute(14, "Property", "og:type");
                __builder2.AddAttribute(15, "Content", "product");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(16, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(17);
                __builder2.AddAttribute(18, "Property", "og:title");
                __builder2.AddAttribute(19, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_seo.Title));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(20, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(21);
                __builder2.AddAttribute(22, "Property", "og:description");
                __builder2.AddAttribute(23, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_seo.Description));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(24, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(25);
                __builder2.AddAttribute(26, "Property", "og:image");
                __builder2.AddAttribute(27, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Product.ImageUrl));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(28, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(29);
                __builder2.AddAttribute(30, "Property", "og:site-name");
                __builder2.AddAttribute(31, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_siteName));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(32, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(33);
                __builder2.AddAttribute(34, "Property", "og:url");
                // The canonical product URL is built from the host URL, the product id and the SEO
                // page name. For example, host H, id 42 and page name "blue-mug" give
                // "H/shop/product/42/blue-mug". The same format is repeated for twitter:url, so
                // the two must be changed together.
                __builder2.AddAttribute(35, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>($"{_hostUrl}/shop/product/{Product.Id}/{_seo.SEOFriendlyPageName}"));
                __builder2.CloseComponent();

                // The Twitter card type is always "summary". The image and site tags reuse the
                // product image URL and the site name.
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(36);
                __builder2.AddAttribute(37, "Property", "twitter:card");
                __builder2.AddAttribute(38, "Content", "summary");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(39, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(40);
                __builder2.AddAttribute(41, "Property", "twitter:title");
                __builder2.AddAttribute(42, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_seo.Title));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(43, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(44);
                __builder2.AddAttribute(45, "Property", "twitter:description");
                __builder2.AddAttribute(46, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_seo.Description));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(47, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(48);
                __builder2.AddAttribute(49, "Property", "twitter:image");
                __builder2.AddAttribute(50, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Product.ImageUrl));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(51, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(52);
                __builder2.AddAttribute(53, "Property", "twitter:site");
                __builder2.AddAttribute(54, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_siteName));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(55, "\r\n            ");
                __builder2.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(56);
                __builder2.AddAttribute(57, "Property", "twitter:url");
                __builder2.AddAttribute(58, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>($"{_hostUrl}/shop/product/{Product.Id}/{_seo.SEOFriendlyPageName}"));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// The bootstrap data is awaited before the base call. Blazor runs OnParametersSet only after
    /// this task completes, so the host URL and site name are normally set by the time the SEO
    /// values are built.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var bootstrap = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        _hostUrl = bootstrap?.Settings?.HostUrl;
        _siteName = bootstrap?.Settings?.SiteName;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// This runs on every parameter update, so changing Product rebuilds the SEO values. A null
    /// Product leaves the previous _seo in place.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (Product != null)
        {
            InitialiseProductSEO();
        }

        base.OnParametersSet();
    }

    /// <summary>
    /// This assumes Product is non-null, which the only caller checks first. A field counts as
    /// missing when it is null, empty or whitespace.
    /// </summary>
    private void InitialiseProductSEO()
    {
        if (Product.ProductSeo != null)
        {
            // Each field falls back on its own. Keywords and Title fall back to the product name,
            // Description to the headline, and the page name to the slug.
            _seo = new EProductSEOResponse
            {
                Keywords = !string.IsNullOrWhiteSpace(Product.ProductSeo.Keywords)
                    ? Product.ProductSeo.Keywords
                    : Product.Name,
                Title = !string.IsNullOrWhiteSpace(Product.ProductSeo.Title) ? Product.ProductSeo.Title : Product.Name,
                Description = !string.IsNullOrWhiteSpace(Product.ProductSeo.Description)
                    ? Product.ProductSeo.Description
                    : Product.HeadLine,
                SEOFriendlyPageName = !string.IsNullOrWhiteSpace(Product.ProductSeo.SEOFriendlyPageName)
                    ? Product.ProductSeo.SEOFriendlyPageName
                    : Product.Slug
            };
        }
        else
        {
            // With no SEO data at all, every field uses the same fallbacks the per-field branch
            // uses.
            _seo = new EProductSEOResponse
            {
                Keywords = Product.Name,
                Title = Product.Name,
                Description = Product.HeadLine,
                SEOFriendlyPageName = Product.Slug
            };
        }
    }
}
