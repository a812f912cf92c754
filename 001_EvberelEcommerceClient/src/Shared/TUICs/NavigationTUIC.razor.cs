/*
 * Renders a row of navigation links from a JSON model. OnParametersSet deserializes Model into the
 * nested NavigationSchema, and BuildRenderTree emits one NavLink per entry with its text inside a
 * Text component. When the list is empty, a placeholder div is rendered in place of the links.
 * GetProperties describes the Navigational array and its Text, Link and OpenInNewTab fields for
 * editing.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using System.Linq;
using System.Text.Json;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.Shared.TUICs
{
    public class TUICNavigation : ComponentBase, ILayoutComponent
    {
        [Parameter] public string Model { get; set; }
        [Parameter] public bool Preview { get; set; }
        [Inject] private IStringLocalizer<TUICNavigation> _localizer { get; set; }
        private NavigationSchema? _navigationSchema { get; set; } = new();
        /// <summary>
        /// These types serve only as deserialization targets. Navigational starts as an empty list,
        /// so JSON without that key yields no links instead of a null list.
        /// </summary>
        internal class NavigationSchema
        {
            public List<Navigation> Navigational { get; set; } = new();
        }

        internal class Navigation
        {
            public string Text { get; set; }
            public string Link { get; set; }
            public bool OpenInNewTab { get; set; }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_navigationSchema == null)
            {
                return;
            }

            // Each iteration gets its own navigation variable, so each ChildContent lambda
            // captures its own entry's Text rather than the last one.
            foreach (var navigation in _navigationSchema.Navigational)
            {
                // NavLink adds an active class when its href matches the current URL; plain
                // anchors do not.
                builder.OpenComponent<NavLink>(0);
                builder.AddAttribute(1, "href", navigation.Link);
                builder.AddAttribute(2, "target", navigation.OpenInNewTab ? "_blank" : "");
                // The fragment runs on its own builder, so its sequence numbers 4 to 8 are
                // independent of the outer 0 to 3.
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(linkContent =>
                {
                    linkContent.OpenComponent<Text>(4);
                    linkContent.AddAttribute(5, "DisableMargin", true);
                    linkContent.AddAttribute(6, "Typography", Typography.Subheading1);
                    linkContent.AddAttribute(7, "ChildContent", (RenderFragment)(textContent => textContent.AddContent(8, navigation.Text)));
                    linkContent.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Keeps a placeholder element in the layout when no links are configured.
            if (!_navigationSchema.Navigational.Any())
            {
                builder.AddMarkupContent(9, "<div class=\"navigation-helper\"></div>");
            }
        }

        /// <summary>
        /// As in the footer, a null or empty Model keeps the previous schema. The JSON literal null
        /// sets the schema to null, and then nothing renders.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (!string.IsNullOrEmpty(Model))
            {
                _navigationSchema = JsonSerializer.Deserialize<NavigationSchema>(Model);
            }
        }

        public async Task<List<ComponentProperty>> GetProperties()
        {
            var textProperty = new ComponentProperty() { Name = "Text", Type = PropertyType.String, ValueType = PropertyValueType.Text };
            var linkProperty = new ComponentProperty() { Name = "Link", Type = PropertyType.String, ValueType = PropertyValueType.Text };
            var openInNewTab = new ComponentProperty() { Name = "OpenInNewTab", Type = PropertyType.String, ValueType = PropertyValueType.Checkbox };

            // ArrayItemName is set to Navigation, the same name as the item class.
            var navigation = new ComponentProperty()
            {
                Name = "Navigational",
                Type = PropertyType.Object,
                ValueType = default,
                Properties = new List<ComponentProperty>()
                {
                    textProperty,linkProperty, openInNewTab
                },
                ArrayItemName = "Navigation"
            };


            return new List<ComponentProperty>()
            {
                navigation
            };
        }

        public string Name => "Navigation";
        public string Schema => "";
    }
}
