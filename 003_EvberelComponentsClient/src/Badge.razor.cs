/*
 * Renders a small labelled pill. It builds a div whose class comes from the chosen variant, adds
 * an optional icon, and shows the text through the Text component at the chosen typography.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client
{
    public class Badge : ComponentBase
    {
        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public string Icon { get; set; }

        [Parameter]
        public BadgeVariant Variant { get; set; } 

        [Parameter]
        public Typography TextTypeTypography { get; set; } = Typography.Label3;

        /// <summary>
        /// Maps Variant to its modifier class. Any value outside the six named members, such as an
        /// integer cast to the enum, falls back to the primary class.
        /// </summary>
        public string _badgeClass
        {
            get
            {
                return Variant switch
                {
                    BadgeVariant.Primary => "badge--primary",
                    BadgeVariant.Secondary => "badge--secondary",
                    BadgeVariant.Tertiary => "badge--tertiary",
                    BadgeVariant.Error => "badge--error",
                    BadgeVariant.Success => "badge--success",
                    BadgeVariant.Info => "badge--info",
                    _ => "badge--primary"
                };
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"{_badgeClass} badge d-flex gap-1 align-items-center");

            // A null or empty Icon skips the icon component entirely, so no empty icon element is
            // rendered.
            if (!string.IsNullOrEmpty(Icon))
            {
                builder.OpenComponent<global::Evberel.Components.Client.Icon>(2);
                builder.AddAttribute(3, "Markup", Icon);
                builder.CloseComponent();
            }

            builder.OpenComponent<global::Evberel.Components.Client.Text>(4);
            builder.AddAttribute(5, "DisableMargin", true);
            builder.AddAttribute(6, "Typography", TextTypeTypography);
            // The text is wrapped in a fragment because the Text component takes its content as
            // ChildContent.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(8, Text)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        public enum BadgeVariant
        {
            Primary,
            Secondary,
            Tertiary,
            Error,
            Success,
            Info
        }
    }
}
