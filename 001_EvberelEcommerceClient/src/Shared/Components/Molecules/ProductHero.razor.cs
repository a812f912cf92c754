/*
 * Builds a product's hero banner by filling a responsive hero layout with the product's image,
 * promo text and three fragments: a headline block, a price display and an Afterpay block. The
 * headline text is rendered twice, as an upper-case caption for small screens and as a subtitle
 * from the medium breakpoint up. Bootstrap display classes on the two wrappers decide which copy
 * is visible. The product name serves as both the H1 title and the image alt text.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Shared.TUICs.Helpers;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Pages.Shop.Session.Components;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;

public class ProductHero : ComponentBase
{
    [Parameter]
    public EProductResponse EProduct { get; set; }

    [Inject]
    private IStringLocalizer<ProductHero> _localizer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals across the whole tree, nested fragments included, so
        // Blazor's diff can pair each frame with the matching frame from the previous render.
        builder.OpenComponent<ResponsiveHeroLayout>(0);
        builder.AddAttribute(1, "ImageSrc", ImageSrc);
        builder.AddAttribute(2, "ImageAltText", EProduct.Name);
        builder.AddAttribute(3, "PromoText", PromoText);
        builder.AddAttribute(4, "HeadlineContent", (RenderFragment)(headlineBuilder =>
        {
            headlineBuilder.OpenElement(5, "div");
            headlineBuilder.AddAttribute(6, "class", "d-flex flex-column gap-2 gap-md-3");

            // d-md-none hides this copy from medium width upward, so the Caption-style headline
            // appears only on small screens.
            headlineBuilder.OpenElement(7, "div");
            headlineBuilder.AddAttribute(8, "class", "d-md-none");
            headlineBuilder.OpenComponent<Text>(9);
            headlineBuilder.AddAttribute(10, "DisableMargin", true);
            headlineBuilder.AddAttribute(11, "Typography", Typography.Caption);
            headlineBuilder.AddAttribute(12, "Class", "fw-light text-uppercase");
            headlineBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(14, HeadlineText);
            }));
            headlineBuilder.CloseComponent();
            headlineBuilder.CloseElement();
            // Adds literal line-break and indent text between the sibling blocks; this text node
            // is the same on every render.
            headlineBuilder.AddMarkupContent(15, "\r\n            ");

            // The d-none d-md-block pair hides this copy on small screens and shows it from medium
            // width up, so exactly one headline copy is visible at any width.
            headlineBuilder.OpenElement(16, "div");
            headlineBuilder.AddAttribute(17, "class", "d-none d-md-block");
            headlineBuilder.OpenComponent<Text>(18);
            headlineBuilder.AddAttribute(19, "DisableMargin", true);
            headlineBuilder.AddAttribute(20, "Typography", Typography.Subtitle1);
            headlineBuilder.AddAttribute(21, "Class", "fw-light");
            headlineBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(23, HeadlineText);
            }));
            headlineBuilder.CloseComponent();
            headlineBuilder.CloseElement();
            headlineBuilder.AddMarkupContent(24, "\r\n            ");

            // The title is always shown as H1, with no breakpoint wrapper around it.
            headlineBuilder.OpenComponent<Text>(25);
            headlineBuilder.AddAttribute(26, "DisableMargin", true);
            headlineBuilder.AddAttribute(27, "Typography", Typography.H1);
            headlineBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(29, TitleText);
            }));
            headlineBuilder.CloseComponent();

            headlineBuilder.CloseElement();
        }));
        builder.AddAttribute(30, "PriceContent", (RenderFragment)(priceBuilder =>
        {
            priceBuilder.OpenComponent<ProductPriceDisplay>(31);
            priceBuilder.AddAttribute(32, "CurrentProduct", (EProductBaseResponse)EProduct);
            priceBuilder.AddAttribute(33, "DisplayTieredPricingSavingColour", ProductPriceDisplay.TextColour.Inherit);
            priceBuilder.CloseComponent();
        }));
        builder.AddAttribute(34, "BesidePromoContent", (RenderFragment)(promoBuilder =>
        {
            // The Afterpay block is given the numeric DisplayPrice and the size "sm", inside a
            // wrapper with white text and a right margin.
            promoBuilder.OpenElement(35, "div");
            promoBuilder.AddAttribute(36, "class", "text-white me-2");
            promoBuilder.OpenComponent<AfterPayContent>(37);
            promoBuilder.AddAttribute(38, "ProductPrice", EProduct.DisplayPrice);
            promoBuilder.AddAttribute(39, "AfterpaySize", "sm");
            promoBuilder.CloseComponent();
            promoBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// These properties read straight through to EProduct. All except DisplayPrice use
    /// null-conditional access and return null when no product is set.
    /// </summary>
    public string ImageSrc
    {
        get
        {
            return EProduct?.ImageUrl;
        }
    }

    public string TitleText
    {
        get
        {
            return EProduct?.Name;
        }
    }

    public string HeadlineText
    {
        get
        {
            return EProduct?.HeadLine;
        }
    }

    public string DisplayPriceText
    {
        get
        {
            return EProduct?.DisplayPriceText;
        }
    }
    public decimal DisplayPrice
    {
        get
        {
            return EProduct.DisplayPrice;
        }
    }
    public string PromoText
    {
        get {
            return EProduct?.PromoText;
        }
    }

    public string AfterPayBreakdown
    {
        get
        {
            return EProduct?.AfterPayBreakdown;
        }
    }
}
