/*
 * Renders one li entry for a dropdown menu, with its label drawn by the Text component. A non-null
 * Href makes the entry a plain link and OnClick is not wired. Otherwise the anchor has no href and
 * clicking it invokes OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evberel.Components.Shared;
namespace Evberel.Components.Client
{
    public class DropdownItem : ComponentBase
    {
        [Parameter] public string DropdownItemLabel { get; set; }
        [Parameter] public string Href { get; set; }
        [Parameter] public EventCallback OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only null counts as no link: an empty Href still takes this branch and renders
            // href="".
            if (Href != null)
            {
                builder.OpenElement(0, "li");
                builder.AddAttribute(1, "b-cbwklvnlgr");
                builder.OpenElement(2, "a");
                builder.AddAttribute(3, "class", "dropdown-item");
                builder.AddAttribute(4, "href", Href);
                builder.AddAttribute(5, "b-cbwklvnlgr");
                builder.OpenComponent<Text>(6);
                builder.AddAttribute(7, "DisableMargin", true);
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(9, DropdownItemLabel)));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                return;
            }

            builder.OpenElement(10, "li");
            builder.AddAttribute(11, "b-cbwklvnlgr");
            builder.OpenElement(12, "a");
            builder.AddAttribute(13, "class", "dropdown-item");
            // If no OnClick was assigned, invoking the default callback does nothing.
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick.InvokeAsync()));
            builder.AddAttribute(15, "b-cbwklvnlgr");
            builder.OpenComponent<Text>(16);
            builder.AddAttribute(17, "DisableMargin", true);
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(19, DropdownItemLabel)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
