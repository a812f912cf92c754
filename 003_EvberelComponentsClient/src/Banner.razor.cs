/*
 * Renders a banner bar whose modifier class comes from the variant, with the message shown through
 * the Text component and an optional actions area. The whole bar raises OnClick, so clicks that
 * bubble up from the actions reach it as well. When BannerActions is set, the bar splits into two
 * half-width columns; otherwise the message is centred across the full width.
 */
using Evberel.Components.Client.Components.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client
{
    public class Banner : ComponentBase
    {
        [Parameter]
        public BannerVariant Variant { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public RenderFragment BannerActions { get; set; }

        [Parameter]
        public EventCallback OnClick { get; set; }

        [Parameter]
        public string Class { get; set; }
        /// <summary>
        /// ToCssString is an extension from the helpers namespace, and its result is appended after
        /// "banner--" to form the variant class.
        /// </summary>
        private string _class => Variant.ToCssString();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            // Class is appended last. When it is null, the interpolation yields an empty string
            // and leaves only a trailing space.
            builder.AddAttribute(2, "class", $"banner banner--{_class} {Class}");

            // The two branches use disjoint sequence numbers, so Blazor's diff treats them as
            // different frames when BannerActions appears or disappears.
            if (BannerActions != null)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "w-100 d-flex align-items-center");

                // The message sits in the left half but is pushed to that half's right edge, next
                // to the actions.
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "d-flex justify-content-end w-50");
                builder.OpenComponent<Text>(7);
                builder.AddAttribute(8, "Typography", Typography.Body);
                builder.AddAttribute(9, "DisableMargin", true);
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(11, ChildContent)));
                builder.CloseComponent();
                builder.CloseElement();

                builder.AddMarkupContent(12, "\r\n         \r\n         ");

                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "d-flex justify-content-end gap-2 w-50");
                builder.AddContent(15, BannerActions);
                builder.CloseElement();

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "d-flex justify-content-center w-100");
                builder.OpenComponent<Text>(18);
                builder.AddAttribute(19, "Typography", Typography.Body);
                builder.AddAttribute(20, "DisableMargin", true);
                builder.AddAttribute(21, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(22, ChildContent)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
