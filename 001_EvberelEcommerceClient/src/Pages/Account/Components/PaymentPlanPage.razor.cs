/*
 * Draws a static placeholder while payment plans load: a two-column block of grey skeleton bars
 * above a loader with a localized message. It takes no parameters and holds no state. Its only
 * dependency is the injected localizer used for the message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Shared.Components;

namespace Evberel.Ecommerce.Client.Pages.Account.Components;

public class PaymentPlansGhostTiles : ComponentBase
{
    [Inject] IStringLocalizer<PaymentPlansGhostTiles> _localizer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column gap-3 w-100");
        builder.OpenElement(2, "div");
        builder.OpenElement(3, "div");
        // flex-column-reverse puts the right column above the left on narrow screens; flex-md-row
        // restores left-to-right order from the md breakpoint up.
        builder.AddAttribute(4, "class", "flex-column-reverse flex-md-row d-flex");

        // Left column: full width on narrow screens and nine of twelve grid columns from md up.
        // Its two equal-width fields each pair a 50px-wide label bar with a full-width 40px input
        // bar.
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-12 col-md-9 d-flex flex-row gap-4 pe-md-4");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex flex-column flex-grow-1");
        builder.OpenComponent<Skeleton>(9);
        builder.AddAttribute(10, "Class", "mb-2");
        builder.AddAttribute(11, "Width", "50px");
        builder.AddAttribute(12, "Height", "12px");
        builder.CloseComponent();
        // Whitespace markup gets its own sequence number; these numbers must stay fixed per
        // position so the renderer can diff the tree between renders.
        builder.AddMarkupContent(13, "\r\n                    ");
        builder.OpenComponent<Skeleton>(14);
        builder.AddAttribute(15, "Width", "100%");
        builder.AddAttribute(16, "Height", "40px");
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(17, "\r\n                ");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "d-flex flex-column flex-grow-1");
        builder.OpenComponent<Skeleton>(20);
        builder.AddAttribute(21, "Class", "mb-2");
        builder.AddAttribute(22, "Width", "50px");
        builder.AddAttribute(23, "Height", "12px");
        builder.CloseComponent();
        builder.AddMarkupContent(24, "\r\n                    ");
        builder.OpenComponent<Skeleton>(25);
        builder.AddAttribute(26, "Width", "100%");
        builder.AddAttribute(27, "Height", "40px");
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(28, "\r\n\r\n            \r\n            ");

        // Right column: takes the remaining three grid columns from md up. Its two 40px bars stack
        // vertically below md and sit side by side from md up.
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "col-12 col-md-3 d-flex flex-column gap-2 mb-4 mb-md-0");
        builder.OpenComponent<Skeleton>(31);
        builder.AddAttribute(32, "Width", "50px");
        builder.AddAttribute(33, "Height", "12px");
        builder.CloseComponent();
        builder.AddMarkupContent(34, "\r\n                ");
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "d-flex flex-column flex-md-row gap-2");
        builder.OpenComponent<Skeleton>(37);
        builder.AddAttribute(38, "Width", "100%");
        builder.AddAttribute(39, "Height", "40px");
        builder.CloseComponent();
        builder.AddMarkupContent(40, "\r\n                    ");
        builder.OpenComponent<Skeleton>(41);
        builder.AddAttribute(42, "Width", "100%");
        builder.AddAttribute(43, "Height", "40px");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(44, "\r\n    ");

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "my-4");
        builder.OpenComponent<Loader>(47);
        // The English sentence is the resource key; when no matching resource exists, the
        // localizer returns the key itself as the text.
        builder.AddAttribute(48, "Message", _localizer["We're loading your Payment Plans."].Value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }
}
