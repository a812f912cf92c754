/*
 * Lays out a product hero block: a background image under an overlay, then a grid holding the
 * headline, optional price content and a promo area. The caller supplies the content as render
 * fragments. Computed class properties switch the grid and header styling depending on whether
 * PriceContent is set and whether Tight is on.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Shared.TUICs.Helpers
{
    public class ResponsiveHeroLayout : ComponentBase
    {
        [Parameter] public string? ImageSrc { get; set; }
        [Parameter] public string? ImageAltText { get; set; }
        [Parameter] public string? PromoText { get; set; }
        [Parameter] public RenderFragment? HeadlineContent { get; set; }
        [Parameter] public RenderFragment? PriceContent { get; set; }
        [Parameter] public RenderFragment? BesidePromoContent { get; set; }
        [Parameter] public bool Tight { get; set; }

        /// <summary>
        /// With Tight off, the header gets the gap class; with Tight on, it gets an empty suffix,
        /// leaving only a harmless trailing space in the class string.
        /// </summary>
        private string? _tightClass => Tight == false ? "product-header--gap" : string.Empty;
        private bool _priceContentEnabled => PriceContent is not null;
        /// <summary>
        /// The grid class depends only on whether PriceContent is non-null. Any fragment, even one
        /// that renders nothing, selects the price layout and causes the price span to render.
        /// </summary>
        private string? _gridClass => _priceContentEnabled == false ? "product-grid--no-price" : "product-grid--price";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "product-grid-wrapper");
            builder.AddMarkupContent(2, "<div class=\"product-grid-image-overlay\"></div>");

            builder.OpenElement(3, "img");
            builder.AddAttribute(4, "class", "product-grid-image");
            builder.AddAttribute(5, "alt", ImageAltText);
            // A null, empty or whitespace source falls back to a placeholder image path, so the
            // img always gets a src.
            builder.AddAttribute(6, "src", string.IsNullOrWhiteSpace(ImageSrc) ? "/images/empty/no-image-provided.png" : ImageSrc);
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "product-grid container p-4 " + _gridClass);

            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "product-header " + _tightClass);
            builder.AddContent(11, HeadlineContent);
            builder.CloseElement();

            if (_priceContentEnabled)
            {
                builder.OpenElement(12, "span");
                builder.AddAttribute(13, "class", "product-price");
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "h-100 d-flex flex-column");
                builder.AddContent(16, PriceContent);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "product-promo");
            builder.AddContent(19, BesidePromoContent);
            // The stamp appears only for non-blank promo text under 30 characters. A 29-character
            // text shows; a 30-character one is dropped, while BesidePromoContent above still
            // renders.
            if (!string.IsNullOrWhiteSpace(PromoText) && PromoText.Length < 30)
            {
                builder.OpenElement(20, "div");
                builder.OpenElement(21, "span");
                builder.AddAttribute(22, "class", "promo-stamp");
                builder.AddMarkupContent(23, "<div class=\"circle\"></div>");
                builder.OpenElement(24, "div");
                builder.OpenComponent<Text>(25);
                builder.AddAttribute(26, "Typography", Typography.Caption);
                builder.AddAttribute(27, "Class", "text-uppercase");
                builder.AddAttribute(28, "ChildContent", (RenderFragment)(promoContent => promoContent.AddContent(0, PromoText)));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
