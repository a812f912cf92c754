/*
 * Wraps child content in a link, or in a plain div when Disabled is true.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Shared.TUICs
{
    public class ProductStampNav : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string Href { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public EventCallback OnClickCallback { get; set; }
        [Parameter] public bool Disabled { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Disabled)
            {
                // The disabled div keeps Class but drops Href, the click callback and the link's
                // text-decoration-none and text-dark classes.
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", Class);
                builder.AddContent(2, ChildContent);
                builder.CloseElement();
                return;
            }

            builder.OpenElement(3, "a");
            builder.AddAttribute(4, "href", Href);
            // OnClickCallback is wrapped again as a mouse-event callback bound to this component.
            // No preventDefault is set, so the anchor still follows Href after the callback runs.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickCallback));
            builder.AddAttribute(6, "class", "text-decoration-none text-dark " + Class);
            builder.AddContent(7, ChildContent);
            builder.CloseElement();
        }
    }
}
