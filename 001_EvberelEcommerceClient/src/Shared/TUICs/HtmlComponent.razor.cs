/*
 * Injects raw HTML taken from a JSON Model into the page. OnParametersSet parses Model into
 * HtmlContent. BuildRenderTree emits that string as markup, not escaped text, when it is
 * non-blank. GetProperties asks the editor for a textarea bound to the HTML field.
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
    public class HtmlComponent : ComponentBase, ILayoutComponent
    {
        [Parameter] public string Model { get; set; }
        [Parameter] public bool Preview { get; set; }

        HtmlContent _content;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_content != null && !string.IsNullOrWhiteSpace(_content.HTML))
            {
                // MarkupString makes the renderer insert the string as HTML elements instead of
                // encoding it as text.
                builder.AddContent(0, new MarkupString(_content.HTML));
            }
        }

        protected override void OnParametersSet()
        {
            // Any exception from parsing, such as one from malformed JSON, is caught and
            // discarded. _content then keeps its previous value, so the component goes on
            // rendering the old HTML, or nothing.
            try
            {
                if (!string.IsNullOrEmpty(Model))
                {
                    _content = JsonSerializer.Deserialize<HtmlContent>(Model);
                }
            }
            catch (System.Exception)
            {
            }

            base.OnParametersSet();
        }

        public async Task<List<ComponentProperty>> GetProperties()
        {
            List<ComponentProperty> properties = new List<ComponentProperty> {
                new ComponentProperty{Name = nameof(_content.HTML), ValueType = PropertyValueType.String, Type = PropertyType.Text, Attributes = new Dictionary<string, string> { ["textarea"]="true" } },
            };

            return properties;
        }

        public string Name => "HTML Content";
        public string Schema => null;

        public class HtmlContent
        {
            public string HTML { get; set; }
        }
    }
}
