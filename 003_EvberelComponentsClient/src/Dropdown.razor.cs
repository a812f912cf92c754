/*
 * Renders a Bootstrap-style dropdown: a toggle button marked with data-bs-toggle="dropdown" and a
 * ul.dropdown-menu that holds the caller's ChildContent, such as DropdownItem entries. When Icon
 * markup is given, the toggle shows only that icon at IconSize with ViewBox. Otherwise it shows
 * ButtonLabel, styled by the class from _buttonVariant. Opening and closing are left to the markup
 * attributes; the component holds no open state of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evberel.Components.Shared;
namespace Evberel.Components.Client
{
    public class Dropdown : ComponentBase
    {
      [Parameter] public string ButtonLabel { get; set; }
        [Parameter] public Variant ButtonVariant { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public ButtonSize Size { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Icon { get; set; }
        [Parameter] public int IconSize { get; set; } = 24;
        [Parameter] public string ViewBox { get; set; } = "0 0 24 24";

        /// <summary>
        /// Maps variant and size to a CSS class. ButtonSize.Default gives the plain name and any
        /// other size gives the -small form: Secondary with a non-default size yields
        /// "button--secondary-small". Variants outside the three listed fall back to the primary
        /// classes.
        /// </summary>
        public string _buttonVariant
        {
            get
            {
                switch (ButtonVariant)
                {
                    case Variant.Primary:
                        return Size == ButtonSize.Default ? "button--primary" : "button--primary-small";
                    case Variant.Secondary:
                        return Size == ButtonSize.Default ? "button--secondary" : "button--secondary-small";
                    case Variant.Tertiary:
                        return Size == ButtonSize.Default ? "button--tertiary" : "button--tertiary-small";
                    default:
                        return Size == ButtonSize.Default ? "button--primary" : "button--primary-small";
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The caller's Class is appended after "dropdown"; a null Class leaves only a trailing
            // space.
            builder.AddAttribute(1, "class", "dropdown " + Class);
            builder.AddAttribute(2, "b-i8vixjq6l1");
            // A non-empty Icon takes priority, and ButtonLabel, ButtonVariant and Size are then
            // not used.
            if (!string.IsNullOrEmpty(Icon))
            {
                builder.OpenElement(3, "button");
                builder.AddAttribute(4, "class", "button dropdown-toggle p-1");
                builder.AddAttribute(5, "type", "button");
                // Both branches give the toggle this id, which the menu's aria-labelledby points
                // at.
                builder.AddAttribute(6, "id", "dropdownMenuButton");
                builder.AddAttribute(7, "data-bs-toggle", "dropdown");
                builder.AddAttribute(8, "aria-expanded", "false");
                builder.AddAttribute(9, "b-i8vixjq6l1");
                builder.OpenComponent<Icon>(10);
                builder.AddAttribute(11, "Markup", Icon);
                builder.AddAttribute(12, "Size", IconSize);
                builder.AddAttribute(13, "ViewBox", ViewBox);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(14, "button");
                builder.AddAttribute(15, "class", "button " + _buttonVariant + " dropdown-toggle");
                builder.AddAttribute(16, "type", "button");
                builder.AddAttribute(17, "id", "dropdownMenuButton");
                builder.AddAttribute(18, "data-bs-toggle", "dropdown");
                builder.AddAttribute(19, "aria-expanded", "false");
                builder.AddAttribute(20, "b-i8vixjq6l1");
                builder.OpenComponent<Text>(21);
                builder.AddAttribute(22, "DisableMargin", true);
                builder.AddAttribute(23, "Typography", Typography.Label1);
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(25, ButtonLabel)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.OpenElement(26, "ul");
            builder.AddAttribute(27, "class", "dropdown-menu dropdown-menu-end");
            builder.AddAttribute(28, "aria-labelledby", "dropdownMenuButton");
            builder.AddAttribute(29, "b-i8vixjq6l1");
            // The menu body is whatever the caller supplies; nothing is added around the items.
            builder.AddContent(30, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
