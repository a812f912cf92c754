/*
 * Razor component code-behind that gets a product either directly or as a JSON string, and works
 * out the category name to show for it. Bootstrap info is read once at initialization. On each
 * parameter update, a non-empty Model replaces Product, and a non-blank Category sets the name;
 * otherwise the first category not named "Hidden" is used. It also supplies layout-component
 * metadata with no editable properties.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using TraderX.Core.Essentials.Shared.Extensions;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;
using TraderX.Core.ContentManagement.Shared.Services;
using System.Collections.Generic;

namespace Evberel.Ecommerce.Client.Shared.TUICs
{
    public partial class ProductStamp : ILayoutComponent
    {
        [Parameter]
        public string Model { get; set; }

        [Parameter]
        public EProductLiteResponse Product { get; set; }

        [Parameter]
        public bool IsInProductCarousel { get; set; }

        [Parameter]
        public bool Preview { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Category { get; set; }

        [Parameter]
        public EventCallback OnClickCallback { get; set; }

        /// <summary>
        /// Kept across parameter updates, so once it is non-null a new Product does not change it;
        /// only a non-blank Category does.
        /// </summary>
        private string _categoryName;
        BootstrapInfo _bootstrap;

        protected override void OnInitialized()
        {
            _bootstrap = _bootstrapState.Bootstrap.GetItem();
            base.OnInitialized();
        }

        protected override void OnParametersSet()
        {
            if (!string.IsNullOrEmpty(Model))
            {
                // Model wins over a Product passed directly; malformed JSON throws here.
                Product = JsonSerializer.Deserialize<EProductLiteResponse>(Model);
            }

            if (!string.IsNullOrWhiteSpace(Category))
            {
                _categoryName = Category;
            }

            // Example: categories "hidden" and "Shoes" give "Shoes", since the match ignores case;
            // a product with only "Hidden" gives an empty string.
            if (_categoryName == null && Product != null && Product.ECategoryProductInfos.Any())
            {
                _categoryName = Product.ECategoryProductInfos
                    .FirstOrDefault(c => !c.Name.Equals("Hidden", System.StringComparison.CurrentCultureIgnoreCase))?
                    .Name ?? string.Empty;
            }
        }

        public async Task<List<ComponentProperty>> GetProperties()
        {
            // Returns an empty list, so the component offers no configurable properties.
            return await Task.FromResult(new List<ComponentProperty>());
        }        

        public string Name => "Product Stamp";
        public string Schema => "Product";
    }
}
