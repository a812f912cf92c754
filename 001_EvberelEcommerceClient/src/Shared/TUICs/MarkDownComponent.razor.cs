/*
 * Converts Markdown from a JSON Model to HTML with Markdig and renders it inside a div.
 * OnParametersSet parses a non-empty Model into MarkdownContent. BuildRenderTree skips null or
 * blank text, and GetProperties asks for a textarea bound to the Markdown field.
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
    public class MarkdownComponent: ComponentBase, ILayoutComponent
    {
        [Parameter] public string Model { get; set; }
        [Parameter] public bool Preview { get; set; }

        MarkdownContent _content;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_content != null && !string.IsNullOrWhiteSpace(_content.Markdown))
            {
                builder.OpenElement(0, "div");
                // The conversion runs on every render, not once per parameter change. MarkupString
                // inserts the result as HTML elements instead of escaped text.
                builder.AddContent(1, new MarkupString(Markdig.Markdown.ToHtml(_content.Markdown)));
                builder.CloseElement();
            }
        }

        protected override void OnParametersSet()
        {
            // An empty Model keeps the previous content, while malformed JSON makes Deserialize
            // throw.
            if (!string.IsNullOrEmpty(Model))
            {
                _content = JsonSerializer.Deserialize<MarkdownContent>(Model);
            }
            base.OnParametersSet();
        }

        public async Task<List<ComponentProperty>> GetProperties()
        {
            List<ComponentProperty> properties = new List<ComponentProperty> {
                new ComponentProperty{Name = nameof(_content.Markdown), ValueType = PropertyValueType.String, Type = PropertyType.Text, Attributes = new Dictionary<string, string> { ["textarea"]="true" } },
            };

            return properties;
        }

        public string Name => "Markup Content";
        public string Schema => null;

        public class MarkdownContent
        {
            public string Markdown { get; set; }
        }
    }
}
