/*
 * Renders a frequently-asked-questions block from a JSON model and describes the shape of that
 * model for an editor. OnParametersSet turns the Model string into a FAQSchema. BuildRenderTree
 * draws nothing until that has happened; after that it lays out a heading column beside a column
 * of accordions, one per question. GetProperties returns the editable fields under the same
 * property names the deserializer reads, so content saved against that description parses back
 * into FAQSchema.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.TUICs.Models;
using Evberel.Ecommerce.ViewModel.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.Shared.TUICs
{
    public class FAQ : ComponentBase, ILayoutComponent
    {

        /// <summary>
        /// JSON text holding a FAQSchema; it is parsed again on every parameter update.
        /// </summary>
        [Parameter] public string Model { get; set; }
        [Parameter] public bool Preview { get; set; }

        [Inject] IStringLocalizer<FAQ> _localizer { get; set; }

        FAQSchema _faqSchema { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Before any model has been parsed the component renders no markup at all, not even
            // the localized heading.
            if (_faqSchema == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row w-100 my-4");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-12 col-md-3 mb-4");
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "text text-display1");
            builder.AddContent(6, _localizer["FAQ's"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-12 col-md-9");
            // Each item produces its own Accordion. Sequence numbers 9 to 25 repeat on every pass
            // because they mark positions in this source, not individual items, which is what the
            // render tree diff expects. A null FAQItems list would throw here when enumerated.
            foreach (FAQItem item in _faqSchema.FAQItems)
            {
                builder.OpenComponent<Accordion>(9);
                builder.AddAttribute(10, "DisableMargin", true);
                builder.AddAttribute(11, "PlusIcon", true);
                // The header and body fragments capture the loop variable item; a foreach variable
                // is fresh on each iteration, so each accordion shows its own title and content.
                builder.AddAttribute(12, "Header", (RenderFragment)(header =>
                {
                    header.OpenElement(13, "div");
                    header.AddAttribute(14, "class", "w-100");
                    header.OpenComponent<Text>(15);
                    header.AddAttribute(16, "Typography", Typography.Title);
                    header.AddAttribute(17, "Class", "text-start");
                    header.AddAttribute(18, "ChildContent", (RenderFragment)(title => title.AddContent(19, item.Title)));
                    header.CloseComponent();
                    header.CloseElement();
                }));
                builder.AddAttribute(20, "Body", (RenderFragment)(body =>
                {
                    body.OpenElement(21, "div");
                    body.AddAttribute(22, "class", "px-4");
                    body.OpenComponent<Text>(23);
                    body.AddAttribute(24, "ChildContent", (RenderFragment)(content => content.AddContent(25, item.Content)));
                    body.CloseComponent();
                    body.CloseElement();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // A null or empty Model leaves the previously parsed schema in place rather than
            // clearing it.
            if (!string.IsNullOrEmpty(Model))
            {
                _faqSchema = JsonSerializer.Deserialize<FAQSchema>(Model);
            }
        }

        public async Task<List<ComponentProperty>> GetProperties()
        {
            List<ComponentProperty> schema = new List<ComponentProperty>
            {
                new ComponentProperty
                {
                    // nameof is evaluated at compile time, so this yields "FAQItems" without
                    // touching the possibly null _faqSchema. Using the C# names keeps the editor's
                    // field names equal to the JSON names JsonSerializer matches by default.
                    Name = nameof(_faqSchema.FAQItems),
                    Type = PropertyType.Collection,
                    ValueType = PropertyValueType.Object,
                    Properties = new List<ComponentProperty>
                    {
                        new ComponentProperty { Name = nameof(FAQItem.Title), Type = PropertyType.Text, ValueType = PropertyValueType.String },
                        new ComponentProperty { Name = nameof(FAQItem.Content), Type = PropertyType.Text, ValueType = PropertyValueType.String }
                    },
                }
            };

            return schema;
        }

        public string Name => "FAQ";
        public string Schema => "";
    }
}
