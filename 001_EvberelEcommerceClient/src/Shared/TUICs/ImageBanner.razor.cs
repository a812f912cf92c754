/*
 * Renders a full-width image with an optional CSS aspect ratio, both taken from a JSON Model.
 * OnParametersSet parses a non-blank Model into ImageBannerSchema, and BuildRenderTree renders
 * nothing until that has happened. GetProperties lists Image and Ratio as text fields, named to
 * match the schema's properties.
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
    public class ImageBanner : ComponentBase, ILayoutComponent
    {
        [Parameter] public string Model { get; set; }
        [Parameter] public bool Preview { get; set; }

        ImageBannerSchema _image;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_image == null)
            {
                return;
            }

            // A blank Ratio gives an empty style. Otherwise the text is used as written: Ratio
            // "16/9" yields the style "aspect-ratio: 16/9", and the value is not validated.
            string style = string.IsNullOrWhiteSpace(_image.Ratio) ? "" : "aspect-ratio: " + _image.Ratio;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-100");
            builder.OpenElement(2, "img");
            builder.AddAttribute(3, "src", _image.Image);
            builder.AddAttribute(4, "style", style);
            builder.AddAttribute(5, "class", "w-100");
            builder.CloseElement();
            builder.CloseElement();
        }

        public async Task<List<ComponentProperty>> GetProperties()
        {
            List<ComponentProperty> schema = new List<ComponentProperty>
            {
                new ComponentProperty{ Name = nameof(ImageBannerSchema.Image), ValueType = PropertyValueType.String, Type = PropertyType.Text },
                new ComponentProperty{ Name = nameof(ImageBannerSchema.Ratio), ValueType = PropertyValueType.String, Type = PropertyType.Text }
            };
            return schema;
        }

        public string Name => "Image Banner";

        public string Schema => null;

        protected override void OnParametersSet()
        {
            // A blank Model leaves the earlier parsed image in place.
            if (!string.IsNullOrWhiteSpace(Model))
            {
                _image = JsonSerializer.Deserialize<ImageBannerSchema>(Model);
            }
            base.OnParametersSet();
        }

        public class ImageBannerSchema
        {
            /// <summary>
            /// Image holds the URL that goes straight into the img src attribute.
            /// </summary>
            public string Image { get; set; }
            public string Ratio { get; set; }
        }
    }
}
