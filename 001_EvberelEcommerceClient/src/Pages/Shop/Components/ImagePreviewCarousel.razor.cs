/*
 * Shows a carousel of images with previous and next buttons, plus a row of thumbnails on large
 * screens. The Images list is copied into _previewImages keyed by position. _activeImageIndex
 * picks which slide gets the "active" class and which thumbnails are not dimmed with
 * carousel__image-inactive. Next and Previous change only that index. Because they run as event
 * callbacks on this component, the framework re-renders afterwards, and the slides and thumbnails
 * update together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components
{
    public class ImagePreviewCarousel : ComponentBase
    {
        private const string CssScope = "b-ppjjk1eay7";

        /// <summary>
        /// Key of the slide currently shown, kept between 0 and the preview count minus one by the
        /// wrapping in Next and Previous.
        /// </summary>
        private int _activeImageIndex;

        /// <summary>
        /// Maps each position to an image URL, with keys running from 0 upward in Images order.
        /// Next and Previous rely on this numbering for wrapping.
        /// </summary>
        private Dictionary<int, string> _previewImages = new();

        [Inject] private IStringLocalizer<ImagePreviewCarousel> _localizer { get; set; }

        [Parameter] public List<string> Images { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "carousel slide");
            builder.AddAttribute(2, "data-bs-ride", "carousel");
            builder.AddAttribute(3, CssScope);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "carousel-inner");
            builder.AddAttribute(6, CssScope);
            if (_previewImages.Any())
            {
                foreach (var image in _previewImages)
                {
                    builder.OpenElement(7, "div");
                    // Only the slide whose key equals the active index gets "active"; with index 2
                    // of five images, that is the third slide.
                    builder.AddAttribute(8, "class", "carousel-item " + (image.Key == _activeImageIndex ? "active" : ""));
                    builder.AddAttribute(9, CssScope);
                    builder.OpenElement(10, "img");
                    builder.AddAttribute(11, "class", "d-block w-100");
                    builder.AddAttribute(12, "src", image.Value);
                    builder.AddAttribute(13, "alt", _localizer["Carousel Hero Image"].Value);
                    builder.AddAttribute(14, CssScope);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n    ");

            builder.OpenElement(16, "button");
            builder.AddAttribute(17, "class", "carousel-control-prev");
            builder.AddAttribute(18, "type", "button");
            // The buttons call Previous and Next on this component, so the active slide is driven
            // by _activeImageIndex.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Previous));
            builder.AddAttribute(20, CssScope);
            // Raw markup does not get the scope attribute added by the builder, so it is written
            // into the string directly.
            builder.AddMarkupContent(21, "<span class=\"carousel-control-prev-icon\" b-ppjjk1eay7></span>\r\n        ");
            builder.OpenElement(22, "span");
            builder.AddAttribute(23, "class", "visually-hidden");
            builder.AddAttribute(24, CssScope);
            builder.AddContent(25, _localizer["Previous"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n    ");

            builder.OpenElement(27, "button");
            builder.AddAttribute(28, "class", "carousel-control-next");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Next));
            builder.AddAttribute(31, CssScope);
            builder.AddMarkupContent(32, "<span class=\"carousel-control-next-icon\" b-ppjjk1eay7></span>\r\n        ");
            builder.OpenElement(33, "span");
            builder.AddAttribute(34, "class", "visually-hidden");
            builder.AddAttribute(35, CssScope);
            builder.AddContent(36, _localizer["Next"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(37, "\r\n");

            // Thumbnail row, shown only from the lg breakpoint up.
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "d-none d-lg-flex pt-4");
            builder.AddAttribute(40, CssScope);
            foreach (var image in _previewImages)
            {
                // Every thumbnail except the last gets right padding, so the row has no trailing
                // gap.
                var spacingClass = image.Key != _previewImages.Last().Key ? "pe-2" : "";
                // Each thumbnail other than the active one is dimmed through the inactive class.
                var inactiveClass = image.Key != _activeImageIndex ? "carousel__image-inactive" : "";
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "carousel__image-small " + spacingClass + " " + inactiveClass);
                builder.AddAttribute(43, CssScope);
                builder.OpenElement(44, "img");
                builder.AddAttribute(45, "class", "d-block w-100");
                builder.AddAttribute(46, "src", image.Value);
                builder.AddAttribute(47, "alt", _localizer["Carousel Image"].Value);
                builder.AddAttribute(48, CssScope);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Previews are filled only while the dictionary is empty. Later parameter updates keep
            // the current slide, and a different Images list does not replace the previews. A null
            // Images list leaves the carousel empty.
            if (Images is not null && !_previewImages.Any())
            {
                // Each fill starts on the first image.
                _activeImageIndex = 0;
                UpdatePreviewImages();
            }

            await base.OnParametersSetAsync();
        }

        private void UpdatePreviewImages()
        {
            // Clearing before renumbering keeps the keys contiguous from 0.
            _previewImages.Clear();
            var i = 0;
            foreach (var image in Images) {_previewImages[i++] = image;}
        }

        private void Next()
        {
            // Wraps from the last key back to 0: with three images, 2 goes to 0 and any other
            // index goes up by one.
            _activeImageIndex = _activeImageIndex == _previewImages.Count() - 1 ? 0 : _activeImageIndex + 1;
        }

        private void Previous()
        {
            // Wraps from 0 to the last key: with three images, 0 goes to 2 and any other index
            // goes down by one.
            _activeImageIndex = _activeImageIndex == 0 ? _previewImages.Count() - 1 : _activeImageIndex - 1;
        }
    }
}
