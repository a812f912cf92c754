using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.TUICs.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Linq;
using System.Text.Json;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.Shared.TUICs
{
    /// <summary>
    /// Implements ILayoutComponent through Name, Schema and GetProperties. The whole tree is built
    /// in code, so any markup change goes through BuildRenderTree.
    /// </summary>
    public class TUICFooter : ComponentBase, ILayoutComponent
    {
        /// <summary>
        /// SVG path markup that RenderSocialLink passes unchanged to the Icon component's Markup
        /// parameter. Each icon fills with currentColor, so it takes the anchor's text colour
        /// (text-dark here).
        /// </summary>
        private const string InstagramIcon = "<path fill=\"currentColor\" d=\"M12 0C8.743 0 8.334.015 7.054.072 5.776.132 4.905.333 4.14.63c-.8.301-1.526.774-2.125 1.385A5.89 5.89 0 0 0 .63 4.14c-.297.762-.5 1.635-.558 2.91C.015 8.332 0 8.74 0 12.002c0 3.257.015 3.665.072 4.945.06 1.278.261 2.15.558 2.913a5.894 5.894 0 0 0 1.385 2.125 5.856 5.856 0 0 0 2.123 1.385c.766.297 1.636.5 2.913.558C8.332 23.985 8.742 24 12 24c3.26 0 3.666-.015 4.947-.072 1.277-.06 2.151-.261 2.915-.558a5.875 5.875 0 0 0 2.123-1.385 5.894 5.894 0 0 0 1.385-2.125c.296-.764.498-1.635.558-2.913.057-1.28.072-1.688.072-4.947 0-3.26-.015-3.668-.072-4.949-.06-1.276-.262-2.149-.558-2.911a5.89 5.89 0 0 0-1.385-2.125A5.867 5.867 0 0 0 19.86.63c-.765-.297-1.638-.5-2.915-.558C15.665.015 15.258 0 11.997 0h.005H12Zm-1.075 2.163H12c3.205 0 3.584.01 4.848.069 1.17.052 1.806.249 2.23.412.559.218.96.479 1.38.899.42.42.679.819.896 1.38.165.421.36 1.058.413 2.228.058 1.264.07 1.643.07 4.846 0 3.203-.012 3.584-.07 4.848-.053 1.17-.249 1.805-.413 2.228-.192.52-.499.992-.898 1.378-.42.42-.819.68-1.38.897-.42.165-1.056.36-2.228.414-1.264.057-1.643.07-4.848.07-3.204 0-3.585-.013-4.849-.07-1.17-.054-1.804-.249-2.228-.414a3.716 3.716 0 0 1-1.38-.897 3.72 3.72 0 0 1-.9-1.38c-.163-.422-.36-1.058-.412-2.228-.057-1.264-.069-1.643-.069-4.849 0-3.204.012-3.582.069-4.846.054-1.17.249-1.806.414-2.23.218-.559.478-.96.899-1.38.42-.42.819-.679 1.38-.896.423-.165 1.057-.36 2.227-.414 1.107-.052 1.536-.067 3.772-.068v.003Zm7.482 1.992a1.44 1.44 0 1 0 0 2.88 1.44 1.44 0 0 0 0-2.88Zm-6.405 1.683a6.163 6.163 0 1 0-.193 12.325 6.163 6.163 0 0 0 .193-12.325Zm0 2.162a4 4 0 1 1 0 8 4 4 0 0 1 0-8Z\"/>";
        private const string FacebookIcon = "<path fill=\"currentColor\" d=\"M24 12.073C24 5.404 18.627-.002 12-.002 5.37 0-.003 5.404-.003 12.075c0 6.025 4.389 11.02 10.125 11.926v-8.437H7.077v-3.49h3.048V9.413c0-3.025 1.792-4.696 4.533-4.696 1.314 0 2.686.235 2.686.235v2.97h-1.513c-1.49 0-1.955.932-1.955 1.887v2.265h3.327l-.53 3.49h-2.798V24C19.61 23.094 24 18.099 24 12.073Z\"/>";
        private const string YoutubeIcon = "<path fill=\"currentColor\" d=\"M12.076 2.998h.134c1.233.005 7.48.05 9.165.503a3.015 3.015 0 0 1 2.122 2.13c.152.57.259 1.325.33 2.103l.015.156.034.39.011.156c.098 1.371.11 2.655.111 2.935v.113a48.123 48.123 0 0 1-.123 3.09l-.012.158-.013.155c-.075.858-.186 1.71-.353 2.337a3.01 3.01 0 0 1-2.122 2.13c-1.74.469-8.354.502-9.27.503h-.213c-.463 0-2.38-.009-4.39-.078l-.255-.009-.131-.006-.256-.01-.257-.011c-1.665-.073-3.25-.192-3.981-.39A3.01 3.01 0 0 1 .5 17.224C.333 16.6.222 15.745.147 14.887l-.012-.157-.012-.156A47.099 47.099 0 0 1 0 11.52v-.184c.003-.323.015-1.438.096-2.668l.01-.154.005-.078.012-.156.033-.39.015-.156c.072-.778.178-1.535.33-2.103a3.01 3.01 0 0 1 2.123-2.13c.73-.195 2.315-.315 3.98-.39l.255-.01.258-.01.13-.004.256-.01c1.428-.046 2.856-.072 4.284-.077h.29v-.002ZM9.6 7.814v7.226l6.236-3.611L9.6 7.813Z\"/>";
        private const string TikTokIcon = "<path fill=\"currentColor\" d=\"M13.5 0h2.97c.216 1.073.81 2.425 1.853 3.768C19.343 5.084 20.695 6 22.5 6v3c-2.63 0-4.605-1.221-6-2.744V16.5A7.5 7.5 0 1 1 9 9v3a4.5 4.5 0 1 0 4.5 4.5V0Z\"/>";

        /// <summary>
        /// Raw JSON for FooterSchema, read only in OnParametersSet. A null or empty value leaves
        /// the previous schema in place rather than clearing it.
        /// </summary>
        [Parameter] public string Model { get; set; }
        [Parameter] public bool Preview { get; set; }
        [Inject] private IStringLocalizer<TUICFooter> _localizer { get; set; }

        /// <summary>
        /// Starts as an empty schema, so a render before any Model arrives shows the footer frame
        /// with no links. It becomes null only when Model is the JSON literal null, and then
        /// BuildRenderTree renders nothing at all.
        /// </summary>
        private FooterSchema? _footerSchema { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_footerSchema == null)
            {
                return;
            }

            // Sequence numbers are fixed per source position, as Blazor's diff expects. The loops
            // below therefore reuse the same numbers on every pass instead of counting up.
            builder.OpenElement(0, "footer");
            builder.AddAttribute(1, "class", "footer tuic-footer d-flex justify-content-center py-5");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "w-100 container row w-100 d-flex justify-content-center");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-12 col-md-2 d-flex flex-column align-items-center mb-4 row");
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "text text-subheading2 mb-1 text-nowrap");
            // The heading comes from the localizer, which returns the key text itself when no
            // resource entry exists.
            builder.AddContent(8, _localizer["Find Us Here"].Value);
            builder.CloseElement();
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "flex-row d-flex gap-4 mb-1");
            // Each social link gets its own region sequence, 11 to 14. A blank link emits nothing,
            // so only the configured platforms appear in the row.
            RenderSocialLink(builder, 11, _footerSchema.InstagramLink, "text-dark", InstagramIcon);
            RenderSocialLink(builder, 12, _footerSchema.FacebookLink, "text-dark", FacebookIcon);
            RenderSocialLink(builder, 13, _footerSchema.YoutubeLink, "text-dark", YoutubeIcon);
            RenderSocialLink(builder, 14, _footerSchema.TikTokLink, "text-dark d-flex", TikTokIcon);
            builder.CloseElement();
            builder.CloseElement();

            // A spacer column shown only from the md breakpoint. With the 2-column social block
            // and the 8-column category grid it fills the 12-column row: 2 + 2 + 8 = 12.
            builder.AddMarkupContent(15, "<div class=\"d-none d-md-flex col-md-2\"></div>");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-12 col-md-8 d-flex row row-cols-md-4 row-cols-sm-3 row-cols-2");
            // The null-conditional with == true treats a missing list and an empty list alike, as
            // nothing to render. The wrapper div is still emitted, so the layout keeps its 8
            // columns.
            if (_footerSchema.Categories?.Any() == true)
            {
                foreach (var category in _footerSchema.Categories)
                {
                    // Each category becomes one column of links. The row-cols classes place 2, 3
                    // or 4 of these columns per row depending on screen width.
                    builder.OpenElement(18, "div");
                    builder.AddAttribute(19, "class", "d-flex flex-column mb-5 gap-3");
                    foreach (var subCategory in category.SubCategories)
                    {
                        builder.OpenElement(20, "a");
                        builder.AddAttribute(21, "class", "text-dark text-decoration-none");
                        builder.AddAttribute(22, "href", subCategory.Link);
                        // When OpenInNewTab is false the target is an empty string, which browsers
                        // treat like the default same-tab target.
                        builder.AddAttribute(23, "target", subCategory.OpenInNewTab ? "_blank" : "");
                        builder.OpenComponent<Text>(24);
                        builder.AddAttribute(25, "Typography", Typography.Body2);
                        // The name is added with AddContent, so it is HTML-encoded rather than
                        // parsed as markup.
                        builder.AddAttribute(26, "ChildContent", (RenderFragment)(content => content.AddContent(0, subCategory.Name)));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "d-flex row row-cols-md-6 row-cols-2 justify-content-center");
            // Same null-or-empty guard as for categories. The partner row div is still rendered
            // when there are no partners.
            if (_footerSchema.Partners?.Any() == true)
            {
                foreach (var partner in _footerSchema.Partners)
                {
                    builder.OpenElement(29, "div");
                    builder.AddAttribute(30, "class", "p-0");
                    builder.OpenElement(31, "a");
                    builder.AddAttribute(32, "href", partner.Link);
                    builder.AddAttribute(33, "target", partner.OpenInNewTab ? "_blank" : "");
                    builder.OpenElement(34, "img");
                    // The partner name also serves as the logo's alt text.
                    builder.AddAttribute(35, "alt", partner.Name);
                    builder.AddAttribute(36, "class", "img-fluid");
                    builder.AddAttribute(37, "src", partner.Logo);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-12 flex-md-row flex-column mt-5 d-flex justify-content-between");
            builder.OpenElement(40, "span");
            builder.AddContent(41, "© ");
            // The year is read from the local clock at render time, so it changes on re-render
            // without any stored value.
            builder.AddContent(42, DateTime.Now.Year);
            builder.AddContent(43, " ");
            // AddMarkupContent inserts this string as raw HTML, unlike AddContent, so the anchor
            // tags become real elements.
            builder.AddMarkupContent(44, "<a class=\"text-decoration-none text\" target=\"_blank\" href=\"https://www.contoso.example/\">Contoso Ltd.</a> All Rights Reserved.");
            builder.CloseElement();
            builder.AddMarkupContent(45, "<span class=\"mt-2\">Powered by <a class=\"text-decoration-none text\" href=\"https://www.platform.example/trader\" target=\"_blank\">Trader</a></span>");
            builder.CloseElement();

            // These closes end the container div opened at sequence 2 and the footer opened at 0,
            // and they must stay balanced with those opens.
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the anchor in a region opened at the caller's sequence. This lets the inner
        /// numbers 0 to 5 repeat across the four calls without colliding in the diff.
        /// </summary>
        private static void RenderSocialLink(RenderTreeBuilder builder, int sequence, string? link, string cssClass, string iconMarkup)
        {
            // Returns before opening the region, so a blank link leaves no frames at all for that
            // platform.
            if (string.IsNullOrEmpty(link))
            {
                return;
            }

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "href", link);
            // Social links always open in a new tab. Category and partner links instead follow
            // their OpenInNewTab flag.
            builder.AddAttribute(3, "target", "_blank");
            builder.OpenComponent<Icon>(4);
            builder.AddAttribute(5, "Markup", iconMarkup);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Runs each time the parent supplies parameters, so the schema is parsed again on every
        /// set. The default JsonSerializer options are case-sensitive, so the JSON keys must match
        /// FooterSchema's property names exactly.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (!string.IsNullOrEmpty(Model))
            {
                _footerSchema = JsonSerializer.Deserialize<FooterSchema>(Model);
            }
        }

        /// <summary>
        /// Builds a fresh description tree on each call. Categories holds SubCategories, whose
        /// items carry Name, Link and OpenInNewTab; Partners carries Name, Logo, Link and
        /// OpenInNewTab; the social links sit flat at the top level.
        /// </summary>
        public async Task<List<ComponentProperty>> GetProperties()
        {
            var nameProperty = new ComponentProperty() { Name = "Name", Type = PropertyType.String, ValueType = PropertyValueType.Text };
            var linkProperty = new ComponentProperty() { Name = "Link", Type = PropertyType.String, ValueType = PropertyValueType.Text };
            var openInNewTab = new ComponentProperty() { Name = "OpenInNewTab", Type = PropertyType.String, ValueType = PropertyValueType.Checkbox };

            var subCategoriesProperty = new ComponentProperty()
            {
                Name = "SubCategories",
                Type = PropertyType.Object,
                ValueType = default,
                Properties = new List<ComponentProperty>()
                {
                    nameProperty, linkProperty, openInNewTab
                }
            };

            // Categories wraps only the SubCategories description, mirroring how BuildRenderTree
            // walks category.SubCategories to produce links.
            var categoriesProperty = new ComponentProperty()
            {
                Name = "Categories",
                Type = PropertyType.Object,
                ValueType = default,
                Properties = new List<ComponentProperty>()
                {
                    subCategoriesProperty
                }
            };

            var partnerNameProperty = new ComponentProperty() { Name = "Name", Type = PropertyType.String, ValueType = PropertyValueType.Text };
            var logoProperty = new ComponentProperty() { Name = "Logo", Type = PropertyType.String, ValueType = PropertyValueType.Text };
            var partnerLinkProperty = new ComponentProperty() { Name = "Link", Type = PropertyType.String, ValueType = PropertyValueType.Text };
            var partnerOpenInNewTab = new ComponentProperty() { Name = "OpenInNewTab", Type = PropertyType.String, ValueType = PropertyValueType.Checkbox };

            var partnersProperty = new ComponentProperty()
            {
                Name = "Partners",
                Type = PropertyType.Object,
                ValueType = default,
                Properties = new List<ComponentProperty>()
                {
                    partnerNameProperty, logoProperty, partnerLinkProperty, partnerOpenInNewTab
                }
            };

            // These names match the InstagramLink, FacebookLink and YoutubeLink properties that
            // BuildRenderTree reads from the schema.
            var instagramLink = new ComponentProperty() { Name = "InstagramLink", Type = PropertyType.String, ValueType = PropertyValueType.Text };
            var facebookLink = new ComponentProperty() { Name = "FacebookLink", Type = PropertyType.String, ValueType = PropertyValueType.Text };
            var youtubeLink = new ComponentProperty() { Name = "YoutubeLink", Type = PropertyType.String, ValueType = PropertyValueType.Text };


            return new List<ComponentProperty>()
            {
                categoriesProperty, partnersProperty, instagramLink, facebookLink, youtubeLink
            };
        }

        public string Name => "Footer";
        public string Schema => "";
    }
}
