/*
 * Renders either a button element or a NavLink carrying the same classes. The link is chosen only
 * when Href is non-blank and the button is not disabled. The button form shows Leading, the
 * text-wrapped ChildContent, CustomContent and Trailing in that order, and raises OnClick. The
 * link form shows only the wrapped ChildContent.
 */
using Evberel.Components.Client.Components.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Reflection.Metadata.Ecma335;

namespace Evberel.Components.Client
{
    public class Button : ComponentBase
    {
        [Parameter]
        public Variant Variant {get; set;}

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public RenderFragment CustomContent { get; set; }

        [Parameter]
        public RenderFragment Leading { get; set; }

        [Parameter]
        public RenderFragment Trailing { get; set; }

        [Parameter]
        public EventCallback<MouseEventArgs> OnClick { get; set; }

        [Parameter]
        public string Href { get; set; }

        /// <summary>
        /// Set the button type for a button
        /// </summary>
        [Parameter]
        public ButtonType Type { get; set; }

        [Parameter]
        public ButtonSize Size { get; set; }

        [Parameter]
        public bool Border { get; set; }

        /// <summary>
        /// Set an additional css to the button.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        [Parameter]
        public bool DisableContentMargin { get; set; }

        [Parameter]
        public Typography ContentTypography { get; set; } = Typography.Label1;

        /// <summary>
        /// A null CssClass or an empty border class leaves extra spaces, which browsers ignore in
        /// class lists.
        /// </summary>
        private string _cssClass => $"{CssClass} {_sizeClass} {_borderClass}";
        private string _borderClass => Border ? $"button--border" : "";
        /// <summary>
        /// Small appends "-small" to the variant class. A variant whose css string is v gives
        /// "button--v-small", and any other size gives "button--v".
        /// </summary>
        private string _sizeClass => Size == ButtonSize.Small ? $"button--{Variant.ToCssString()}-small" : $"button--{Variant.ToCssString()}";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A disabled button with an Href falls back to the button element, so its disabled
            // attribute blocks clicks; a link has no such attribute.
            if (string.IsNullOrWhiteSpace(Href) || Disabled)
            {
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "class", $"button {_cssClass}");
                builder.AddAttribute(2, "disabled", Disabled);
                // The type attribute is the enum member's name as ToString returns it.
                builder.AddAttribute(3, "type", Type.ToString());
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                builder.AddContent(5, Leading);

                // ChildContent is wrapped in Text only when it is set, so buttons holding only
                // Leading, Trailing or CustomContent get no empty Text element.
                if (ChildContent != null)
                {
                    builder.OpenComponent<Text>(6);
                    builder.AddAttribute(7, "Typography", ContentTypography);
                    builder.AddAttribute(8, "DisableMargin", DisableContentMargin);
                    builder.AddAttribute(9, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(10, ChildContent)));
                    builder.CloseComponent();
                }

                builder.AddContent(11, CustomContent);
                builder.AddMarkupContent(12, "\r\n        ");
                builder.AddContent(13, Trailing);
                builder.CloseElement();
                // The early return keeps the NavLink below from also rendering.
                return;
            }

            builder.OpenComponent<NavLink>(14);
            builder.AddAttribute(15, "href", Href);
            builder.AddAttribute(16, "class", $"button {_cssClass}");
            // In the link form, ChildContent is wrapped even when it is null, and Leading,
            // Trailing, CustomContent and OnClick are not used.
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(linkBuilder =>
            {
                linkBuilder.OpenComponent<Text>(18);
                linkBuilder.AddAttribute(19, "Typography", ContentTypography);
                linkBuilder.AddAttribute(20, "DisableMargin", DisableContentMargin);
                linkBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(22, ChildContent)));
                linkBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
