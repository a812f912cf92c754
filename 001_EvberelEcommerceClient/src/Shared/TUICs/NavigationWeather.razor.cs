/*
 * Renders a navigation link to a configurable address whose content is a fixed weather icon.
 * OnParametersSet deserialises the Model JSON into a WeatherSchema holding Link and OpenInNewTab.
 * BuildRenderTree turns that into a NavLink wrapping an Icon, or renders an empty weather-helper
 * div when the JSON yields null. GetProperties advertises the same two fields by name.
 */
using System.Text.Json;
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.Shared.TUICs
{
    public class NavigationWeather : ComponentBase, ILayoutComponent
    {
        /// <summary>
        /// Shape of the Model JSON. System.Text.Json matches keys case-sensitively by default, so a
        /// lowercase "link" key would leave Link null.
        /// </summary>
        internal class WeatherSchema
        {
            public string Link { get; set; }
            public bool OpenInNewTab { get; set; }
        }

        /// <summary>
        /// Raw SVG path markup handed unchanged to the Icon component's Markup parameter at size
        /// 20.
        /// </summary>
        private const string WeatherIconMarkup = "<path fill=\"currentColor\" stroke=\"currentColor\" stroke-width=\"1\" d=\"M8.943 1.777c.098 1.276.689 1.374.689.098 0-.736-.099-1.006-.394-1.006-.27 0-.344.22-.295.908ZM2.99 3.519c0 .122.32.515.714.883.885.834 1.328.392.492-.49-.541-.565-1.206-.786-1.206-.393ZM14.576 3.911c-.837.883-.394 1.325.492.49.393-.367.713-.76.713-.882 0-.393-.664-.172-1.205.392ZM7.27 5.997c-2.14.956-3.123 3.68-2.189 5.961.123.32 0 .442-.54.565-1.452.294-2.805 1.177-3.42 2.208-1.107 1.913-.59 4.784 1.083 5.986 1.082.76 2.779 1.129 3.763.859.713-.221.984-.147 1.943.441a6.79 6.79 0 0 0 7.133 0c.96-.588 1.23-.662 1.943-.441.984.27 2.681-.098 3.764-.859 1.648-1.178 2.189-4.023 1.131-5.913-.689-1.226-2.287-2.183-3.788-2.281-.91-.05-1.328-.246-2.041-.933-.492-.466-1.132-.98-1.402-1.104-.345-.171-.64-.687-.812-1.374-.32-1.3-1.525-2.772-2.657-3.238-1.106-.466-2.705-.417-3.91.123Zm4.01.76c.885.515 1.476 1.325 1.77 2.38l.198.711-1.378-.098c-1.697-.122-3.788.614-4.82 1.669-.394.417-.788.736-.886.736-.27 0-.714-1.448-.714-2.331 0-.957.837-2.257 1.944-2.993 1.057-.712 2.779-.76 3.886-.074Zm2.927 4.367c.566.27 1.328.883 1.746 1.35.615.711.886.834 1.845.834 2.14 0 3.886 1.644 3.886 3.68 0 2.625-2.435 4.49-4.92 3.754-.737-.197-.958-.172-1.72.368-1.23.834-2.067 1.104-3.567 1.104s-2.337-.27-3.567-1.104c-.762-.54-.984-.565-1.722-.368-2.484.736-4.92-1.129-4.92-3.754 0-2.036 1.747-3.68 3.887-3.68.96 0 1.23-.123 1.87-.859a5.696 5.696 0 0 1 4.698-1.938c.836.049 1.943.343 2.484.613ZM.53 9.579c0 .27.271.368.985.368.713 0 .984-.098.984-.368s-.271-.368-.984-.368c-.714 0-.984.098-.984.368ZM16.076 9.505c.074.172.566.343 1.131.393.812.049 1.034 0 1.034-.295 0-.294-.271-.392-1.132-.392-.787 0-1.082.098-1.033.294Z\"/>";

        [Parameter]
        public string Model { get; set; }

        [Parameter]
        public bool Preview { get; set; }

        /// <summary>
        /// Starts as an empty schema rather than null, so before any Model arrives the NavLink
        /// still renders, with a null href and no new tab.
        /// </summary>
        private WeatherSchema _schema { get; set; } = new WeatherSchema();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // _schema is null only when Model is the JSON literal null, which JsonSerializer
            // deserialises to null for a class; that case falls through to the placeholder div.
            if (_schema != null)
            {
                builder.OpenComponent<NavLink>(0);
                builder.AddAttribute(1, "href", _schema.Link);
                // False maps to an empty target, which browsers treat like the default of opening
                // in the current tab.
                builder.AddAttribute(2, "target", _schema.OpenInNewTab ? "_blank" : "");
                // The icon is NavLink's ChildContent; sequence numbers inside the lambda restart
                // at 0 because it builds its own fragment.
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenComponent<Icon>(0);
                    b.AddAttribute(1, "Markup", WeatherIconMarkup);
                    b.AddAttribute(2, "Size", 20);
                    b.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            builder.AddMarkupContent(4, "<div class=\"weather-helper\"></div>");
        }

        protected override void OnParametersSet()
        {
            // A null or empty Model keeps the previous schema. Malformed JSON makes Deserialize
            // throw out of OnParametersSet, since nothing here catches it.
            if (!string.IsNullOrEmpty(Model))
            {
                _schema = JsonSerializer.Deserialize<WeatherSchema>(Model);
            }
        }

        /// <summary>
        /// The two entries carry WeatherSchema's member names, with Link typed as a short string
        /// and OpenInNewTab as a bool.
        /// </summary>
        public async Task<List<ComponentProperty>> GetProperties()
        {
            return new List<ComponentProperty>
            {
                new ComponentProperty { Name= "Link", Type =  PropertyType.Common, ValueType = PropertyValueType.ShortString },
                new ComponentProperty { Name= "OpenInNewTab", Type =  PropertyType.Common, ValueType = PropertyValueType.Bool }
            };
        }

        public string Name => "Weather Navigation";
        public string Schema => "";
    }
}
