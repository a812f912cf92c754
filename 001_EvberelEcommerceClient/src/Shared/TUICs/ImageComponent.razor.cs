/*
 * Renders a single image described by a JSON Model holding a URL, an aspect ratio and an
 * object-fit mode. The Model is parsed in both OnInitialized and OnParametersSet, and
 * BuildRenderTree draws nothing until a parse has produced an Image. In Preview mode it shows a
 * fixed square thumbnail with the whole image contained. Otherwise it builds an inline style from
 * the optional ratio and fit. GetProperties describes the editor fields, including a fixed list of
 * object-fit choices.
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
    public class ImageComponent : ComponentBase, ILayoutComponent
    {
        [Parameter] public string Model { get; set; }
        [Parameter] public bool Preview { get; set; }
        Image _image;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_image == null)
            {
                return;
            }

            // Preview ignores the model's AspectRatio and FitType, so a preview is always square
            // with the whole image visible.
            if (Preview)
            {
                builder.OpenElement(0, "img");
                builder.AddAttribute(1, "src", _image.Url);
                builder.AddAttribute(2, "style", "aspect-ratio: 1/1; object-fit: contain; width: 100%");
                builder.CloseElement();
                return;
            }

            // Each part is included only when its field is non-blank. AspectRatio "4/3" with
            // FitType "cover" gives the style "aspect-ratio: 4/3; object-fit: cover;". If both are
            // blank the style is a single space.
            string ratio = string.IsNullOrWhiteSpace(_image.AspectRatio) ? "" : "aspect-ratio: " + _image.AspectRatio + ";";
            string fit = string.IsNullOrWhiteSpace(_image.FitType) ? "" : "object-fit: " + _image.FitType + ";";

            // The sequence numbers carry on from the preview branch, so the two branches never
            // share a number.
            builder.OpenElement(3, "img");
            builder.AddAttribute(4, "class", "w-100 rounded");
            builder.AddAttribute(5, "style", ratio + " " + fit);
            builder.AddAttribute(6, "src", _image.Url);
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            if (!string.IsNullOrEmpty(Model))
            {
                _image = JsonSerializer.Deserialize<Image>(Model);
            }
            base.OnInitialized();
        }
        protected override void OnParametersSet()
        {
            if (!string.IsNullOrEmpty(Model))
            {
                _image = JsonSerializer.Deserialize<Image>(Model);
            }
            base.OnParametersSet();
        }

        public async Task<List<ComponentProperty>> GetProperties()
        {
            // The FitType values are CSS object-fit keywords. Whatever FitType string the model
            // holds is written into the style unchanged, without being checked against this list.
            List<ComponentProperty> schema = new List<ComponentProperty>
            {
                new ComponentProperty
                {
                    Name = nameof(Image.Url),
                    Type = PropertyType.Text,
                    ValueType = PropertyValueType.String,
                    Attributes = new Dictionary<string, string>() { ["ImageBrowser"]="true" }
                },
                new ComponentProperty
                {
                    Name = nameof(Image.AspectRatio),
                    Type = PropertyType.Text,
                    ValueType = PropertyValueType.String
                },
                new ComponentProperty
                {
                    Name = nameof(Image.FitType),
                    Type = PropertyType.Text,
                    ValueType = PropertyValueType.String,
                    Values = new Dictionary<object, object>()
                    {
                        {"Contain", "contain" },
                        {"Cover", "cover" },
                        {"Fill", "fill" },
                        {"None", "none" },
                        {"Scale Down", "scale-down" },
                    }
                },
            };

            return schema;
        }

        public string Name => "Image Component";
        public string Schema => "Image";

        public class Image
        {
            public string Url { get; set; }
            public string AspectRatio { get; set; }
            public string FitType { get; set; }
        }
    }
}
