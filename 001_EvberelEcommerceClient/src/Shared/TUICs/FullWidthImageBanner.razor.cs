/*
 * Renders a full-width banner image whose URL comes from a JSON Model. OnParametersSet parses a
 * non-blank Model into FullWidthImageBannerSchema. BuildRenderTree places the image, absolutely
 * positioned, inside a relatively positioned, overflow-hidden container. GetProperties exposes the
 * single ImageUrl field for editing.
 */
using Evberel.Ecommerce.ViewModel.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.Shared.TUICs
{
    public class FullWidthImageBanner : ComponentBase, ILayoutComponent
    {
        [Parameter] public string Model { get; set; }
        [Parameter] public bool Preview { get; set; }

        FullWidthImageBannerSchema _image;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_image == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            // The absolutely positioned image adds nothing to this container's height, so the
            // visible height has to come from the fw-image-banner__height class.
            builder.AddAttribute(1, "class", "position-relative overflow-hidden w-100 fw-image-banner__height");
            builder.OpenElement(2, "img");
            builder.AddAttribute(3, "src", _image.ImageUrl);
            builder.AddAttribute(4, "class", "position-absolute w-100 h-100 fw-image-banner");
            builder.CloseElement();
            builder.CloseElement();
        }

        public async Task<List<ComponentProperty>> GetProperties()
        {
            List<ComponentProperty> schema = new List<ComponentProperty>
            {
                new ComponentProperty{ Name = nameof(FullWidthImageBannerSchema.ImageUrl), ValueType = PropertyValueType.String, Type = PropertyType.Text }
            };
            return schema;
        }

        public string Name => "Full Width Image Banner";

        public string Schema => null;

        protected override void OnParametersSet()
        {
            // A whitespace-only Model is skipped like an empty one, and any earlier parsed image
            // stays in place.
            if (!string.IsNullOrWhiteSpace(Model))
            {
                _image = JsonSerializer.Deserialize<FullWidthImageBannerSchema>(Model);
            }
            base.OnParametersSet();
        }

        public class FullWidthImageBannerSchema
        {
            public string ImageUrl { get; set; }
        }
    }
}
