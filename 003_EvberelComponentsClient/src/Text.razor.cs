/*
 * Renders text as one HTML element whose tag and CSS classes follow Typography: display and header
 * styles become heading tags, body and footer become p, and labels and unlisted values become
 * span. The class attribute joins a base class, a typography class, the caller's Class and an
 * optional no-margin class, and ChildContent goes inside.
 */
using Evberel.Components.Client.Components.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client;

#pragma warning disable 1591
#pragma warning disable 1572

public class Text : ComponentBase {
    /// <summary>
    /// The text styling that will get applied.
    /// </summary>
    [Parameter] public Typography Typography { get; set; } = Typography.Body;

    /// <summary>
    /// The child elements of the text.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Supplied class-wide to the wrapping element.
    /// </summary>
    [Parameter] public string Class { get; set; }

    /// <summary>
    /// Disables the magin on the wrapping element.
    /// </summary>
    [Parameter] public bool DisableMargin { get; set; }

    /// <summary>
    /// HTML title for the element.
    /// </summary>
    [Parameter] public string Title { get; set; }

    /// <summary>
    /// Heading levels don't follow the enum's order: Subheading1 maps to h5, while Header6,
    /// Subheading2 and Subheading3 all map to h6, so several styles can share a tag.
    /// </summary>
    private string _elementTag {
        get {
            string tag;

            switch (Typography) {
                case Typography.Display1:
                    tag = "h1";
                    break;
                case Typography.Display2:
                    tag = "h2";
                    break;
                case Typography.Header1:
                    tag = "h3";
                    break;
                case Typography.Header2:
                    tag = "h4";
                    break;
                case Typography.Header6:
                    tag = "h6";
                    break;
                case Typography.Subheading1:
                    tag = "h5";
                    break;
                case Typography.Subheading2:
                    tag = "h6";
                    break;
                case Typography.Subheading3:
                    tag = "h6";
                    break;
                case Typography.Body:
                    tag = "p";
                    break;
                case Typography.Label1:
                    tag = "span";
                    break;
                case Typography.Label2:
                    tag = "span";
                    break;
                case Typography.Label3:
                    tag = "span";
                    break;
                case Typography.Footer:
                    tag = "p";
                    break;
                // Any Typography value not listed here falls back to an inline span.
                default:
                    tag = "span";
                    break;
            }

            return tag;
        }
    }

    private string _class => Typography.ToCssString ();

    /// <summary>
    /// When margins are kept, the empty string leaves only a trailing space in the class attribute.
    /// </summary>
    private string _marginClass => DisableMargin ? "text--no-margin" : "";

    protected override void BuildRenderTree (RenderTreeBuilder builder) {
        // The sequence numbers are fixed literals so the renderer's diffing can match frames
        // across renders, and they must stay constant.
        builder.OpenElement (1, _elementTag);
        builder.AddAttribute (2, "title", Title);
        // With Class "card-title" and DisableMargin true this gives "text text-X card-title
        // text--no-margin", where X is what ToCssString returns.
        builder.AddAttribute (3, "class", $"text text-{_class} {Class} {_marginClass}");
        builder.AddContent (4, ChildContent);
        builder.CloseElement ();
        base.BuildRenderTree (builder);
    }
}
