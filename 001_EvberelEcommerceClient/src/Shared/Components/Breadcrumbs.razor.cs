/*
 * Renders a breadcrumb trail from the current browser address, but only when the app runs in
 * client render mode. On initialization it subscribes to navigation changes and builds the trail
 * once, and each later parameter update rebuilds it. Draw splits the path relative to the base URI
 * into segments and turns each one into a title-cased crumb whose route adds up the segments
 * before it. It then calls StateHasChanged so BuildRenderTree emits a nav/ol list from the shared
 * crumbs list. A location change whose path matches the stored uri, ignoring the query string,
 * skips the rebuild, and Dispose detaches the navigation handler.
 */
using Evberel.Ecommerce.Client.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.RenderMode;

namespace Evberel.Ecommerce.Client.Shared.Components
{
    public class Breadcrumbs : ComponentBase, IDisposable
    {
        /// <summary>
        /// Shared between Draw, which fills it inside Task.Run, and BuildRenderTree, which reads
        /// it.
        /// </summary>
        private List<Crumb> crumbs = new();
        /// <summary>
        /// Address relative to the base URI, query included, as captured by the last Draw;
        /// HandleLocationChanged compares the new path against it to detect real page changes.
        /// </summary>
        private string uri = "";

        [Inject]
        private IRenderMode _renderMode { get; set; }

        [Inject]
        private IStringLocalizer<Breadcrumbs> _localizer { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Parameter]
        public string Crumb { get; set; }

        [Parameter]
        public bool CanCrumbsNavigate { get; set; } = true;

        [Parameter]
        public EventCallback<string> TitleChanged { get; set; }

        [Parameter]
        public bool HideCurrentPageCrumb { get; set; } = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outside client render mode nothing is emitted, not even the empty nav element.
            if (_renderMode.RenderMode != RenderMode.Client)
            {
                return;
            }

            builder.OpenElement(0, "nav");
            builder.AddAttribute(1, "aria-label", "breadcrumb");
            builder.OpenElement(2, "ol");
            builder.AddAttribute(3, "class", "breadcrumb");

            if (crumbs != null && crumbs.Count > 0)
            {
                foreach (var crumb in crumbs.ToList())
                {
                    if (string.IsNullOrWhiteSpace(crumb.DisplayText))
                    {
                        continue;
                    }

                    builder.OpenElement(4, "li");
                    builder.AddAttribute(5, "class", "breadcrumb-item");
                    builder.AddAttribute(6, "aria-current", "page");

                    // Only the final entry, matched by reference, gets the active class.
                    var crumbClass = ReferenceEquals(crumb, crumbs[crumbs.Count - 1]) ? "active crumb fw-bold" : "crumb fw-bold";
                    // The upper-cased text is the localizer key, so a crumb "Home" is looked up as
                    // "HOME".
                    string text = _localizer[crumb.DisplayText.ToUpper()];

                    if (CanCrumbsNavigate)
                    {
                        builder.OpenElement(7, "a");
                        builder.AddAttribute(8, "class", crumbClass);
                        builder.AddAttribute(9, "href", crumb.Route);
                        builder.AddContent(10, text);
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(11, "span");
                        builder.AddAttribute(12, "class", crumbClass);
                        builder.AddContent(13, text);
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            if (_renderMode.RenderMode == RenderMode.Client)
            {
                _navigationManager.LocationChanged += HandleLocationChanged!;
                // Runs once immediately with null arguments; because uri starts empty, any address
                // other than the base URI itself reaches Draw.
                HandleLocationChanged(null, null);
            }

            await base.OnInitializedAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            await Draw();

            await base.OnParametersSetAsync();
        }

        private async void HandleLocationChanged(object sender, LocationChangedEventArgs e)
        {
            var firstPartOfUri = uri.Split("?");


            // Example: a stored "shop/shoes?page=1" and a new "shop/shoes?page=2" both reduce to
            // "shop/shoes", so a change of query alone leaves the crumbs untouched.
            if (_navigationManager.Uri.Replace(_navigationManager.BaseUri, "").Split("?").First() == firstPartOfUri.First())
            {
                return;
            }

            await Draw();
        }

        private async Task Draw()
        {
            await Task.Run(() =>
            {
                crumbs.Clear();
                uri = _navigationManager.Uri.Replace(_navigationManager.BaseUri, "");
                // For "products/mens-shoes?x=1" this yields ["products", "mens-shoes"], giving
                // crumbs Home (""), Products ("/products") and Mens Shoes
                // ("/products/mens-shoes"). Empty segments and "#" are dropped, and an address
                // with no segments leaves the list empty.
                var urlParts = uri.Split("?").First().Split("/").Where(x => !string.IsNullOrWhiteSpace(x) && x != "#").ToArray();

                if (urlParts.Length == 0)
                {
                    return;
                }

                string route = "";

                crumbs.Add(new Crumb { DisplayText = "Home", Route = route });

                foreach (var crumb in urlParts)
                {
                    route = route + "/" + crumb;
                    crumbs.Add(new Crumb { DisplayText = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(crumb.Replace('-', ' ')), Route = route });
                }

                if (HideCurrentPageCrumb)
                {
                    // Drops the current page's crumb and returns before the Crumb override below.
                    crumbs.RemoveAt(crumbs.Count - 1);
                    return;
                }

                if (!string.IsNullOrWhiteSpace(Crumb))
                {
                    // A supplied Crumb replaces the last entry, and that entry's route becomes the
                    // full absolute URI.
                    crumbs[crumbs.Count - 1] = new Crumb { DisplayText = Crumb, Route = _navigationManager.Uri };
                }
            });

            StateHasChanged();
        }

        public void Dispose()
        {
            _navigationManager.LocationChanged -= HandleLocationChanged!;
        }

    }
}
