/*
 * Renders a product hero banner from a JSON-serialised product passed in the Model parameter,
 * building the render tree by hand instead of through Razor markup. OnParametersSet deserialises
 * Model into _product and picks a category label. BuildRenderTree then shows a skeleton until a
 * product exists; after that it shows a ResponsiveHeroLayout whose three content slots are filled
 * by RenderHeadline, RenderPrice and RenderBesidePromo. Name, Schema and an empty GetProperties
 * list describe the component to the layout system through ILayoutComponent.
 */
using System.Text.Json;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.TUICs.Helpers;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;
using Evberel.Ecommerce.Client.Pages.Shop.Session.Components;

namespace Evberel.Ecommerce.Client.Shared.TUICs
{
    public class HeroBanner : ComponentBase, ILayoutComponent
    {
        /// <summary>
        /// Filled at most once per component instance: OnParametersSet sets it only while it is
        /// still null, so a later Model with other categories keeps the first label.
        /// </summary>
        private string? _categoryName = null;

        [Parameter]
        public string? Model { get; set; }
        /// <summary>
        /// Null until a non-empty Model deserialises; while null, the banner renders only the
        /// skeleton.
        /// </summary>
        private EProductLiteResponse? _product { get; set; }

        [Parameter]
        public bool Preview { get; set; } = false;

        
        [Inject]
        private IStringLocalizer<HeroBanner> _localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Read once into a local so the null check and every slot lambda below use the same
            // product reference.
            var product = _product;

            if (product == null)
            {
                // Sequence numbers are fixed per call site so Blazor's diff can match frames
                // between renders; the skeleton and layout branches use distinct numbers.
                builder.OpenComponent<ProductHeroSkeleton>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<ResponsiveHeroLayout>(1);
            builder.AddAttribute(2, "ImageSrc", product.ImageUrl);
            builder.AddAttribute(3, "ImageAltText", product.Name);
            builder.AddAttribute(4, "PromoText", product.PromoText);
            // Each slot is a delegate that ResponsiveHeroLayout invokes with its own builder; the
            // cast selects the RenderFragment overload of AddAttribute.
            builder.AddAttribute(5, "HeadlineContent", (RenderFragment)(b => RenderHeadline(b, product)));
            builder.AddAttribute(6, "PriceContent", (RenderFragment)(b => RenderPrice(b, product)));
            builder.AddAttribute(7, "BesidePromoContent", (RenderFragment)(b => RenderBesidePromo(b, product)));
            builder.CloseComponent();
        }

        private void RenderHeadline(RenderTreeBuilder builder, EProductLiteResponse product)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-2 gap-md-3 hero-banner");

            // The category is emitted twice. Bootstrap's d-md-none shows the uppercase
            // Button-styled copy below the md breakpoint, and d-none d-md-block shows the
            // Subtitle1 copy from md up. With no category name, only the H1 product name renders.
            if (!string.IsNullOrEmpty(_categoryName))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "d-md-none");
                builder.OpenComponent<Text>(4);
                builder.AddAttribute(5, "DisableMargin", true);
                builder.AddAttribute(6, "Typography", Typography.Button);
                builder.AddAttribute(7, "Class", "fw-light text-uppercase");
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(b => b.AddContent(0, _categoryName)));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "d-none d-md-block");
                builder.OpenComponent<Text>(11);
                builder.AddAttribute(12, "DisableMargin", true);
                builder.AddAttribute(13, "Typography", Typography.Subtitle1);
                builder.AddAttribute(14, "Class", "fw-light");
                builder.AddAttribute(15, "ChildContent", (RenderFragment)(b => b.AddContent(0, _categoryName)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenComponent<Text>(16);
            builder.AddAttribute(17, "DisableMargin", true);
            builder.AddAttribute(18, "Typography", Typography.H1);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(b => b.AddContent(0, product.Name)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderPrice(RenderTreeBuilder builder, EProductLiteResponse product)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-4 hero-banner");

            // Price, Afterpay instalments and a Buy Now button stack in one column; the button's
            // Href is built from the product Id and Slug by ServiceHelpers.
            builder.OpenComponent<ProductPriceDisplay>(2);
            builder.AddAttribute(3, "IsProductStamp", true);
            builder.AddAttribute(4, "CurrentProduct", (EProductBaseResponse)product);
            builder.AddAttribute(5, "DisplayTieredPricingSavingColour", ProductPriceDisplay.TextColour.Inherit);
            builder.CloseComponent();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "text-white");
            builder.OpenComponent<AfterPayContent>(8);
            builder.AddAttribute(9, "ProductPrice", product.DisplayPrice);
            builder.AddAttribute(10, "AfterpaySize", "sm");
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex mt-1");
            builder.OpenComponent<Button>(13);
            builder.AddAttribute(14, "Variant", Variant.Primary);
            builder.AddAttribute(15, "Href", ServiceHelpers.GetShopProductOverviewUrl(product.Id, product.Slug));
            // The localizer key also serves as the default text; the cast takes the
            // LocalizedString's value.
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(b => b.AddContent(0, (string)_localizer["Buy Now"])));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderBesidePromo(RenderTreeBuilder builder, EProductLiteResponse product)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-white me-2");
            builder.OpenComponent<Text>(2);
            builder.AddAttribute(3, "Typography", Typography.Body2);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(b => b.AddContent(0, product.HeadLine)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // Any exception from deserialisation or the category lookup is caught and discarded,
            // so the component keeps its previous _product and _categoryName (or the skeleton)
            // instead of throwing.
            try
            {
                // A null or empty Model leaves _product as it was, so a banner that already has a
                // product keeps showing it.
                if (!string.IsNullOrEmpty(Model))
                {
                    _product = JsonSerializer.Deserialize<EProductLiteResponse>(Model);
                }

                // Example: category names Hidden then Shoes give Shoes. If every name equals
                // Hidden (case-insensitive, current culture), the result is null and the lookup
                // runs again on the next parameter set.
                if (_categoryName == null && _product != null && _product.ECategoryProductInfos.Any())
                {
                    _categoryName = _product.ECategoryProductInfos.FirstOrDefault(c => !c.Name.Equals("Hidden", StringComparison.CurrentCultureIgnoreCase))?.Name;
                }
            }
            catch (Exception)
            {        
            }
         
        }

        /// <summary>
        /// Returns an empty list, so this component exposes no editable properties to the layout
        /// system.
        /// </summary>
        public async Task<List<ComponentProperty>> GetProperties()
        {
            return new List<ComponentProperty>();
        }

        public string Name => "Hero Banner";
        public string Schema => "Product";
    }
}
