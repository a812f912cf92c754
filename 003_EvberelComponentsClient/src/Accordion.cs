/*
 * Renders a collapsible section: a header button, an optional action beside it, content under the
 * header, and a body inside an AnimatedExpander. Expansion state is either controlled by the
 * Expanded parameter or kept internally in _expanded, which is seeded from InitiallyExpanded.
 * Clicking the header calls ToggleExpanded. In controlled mode it only raises the expand or
 * collapse callback and leaves the parent to change Expanded. In uncontrolled mode it flips
 * _expanded and then raises the matching callback. The header, icon and body all read the same
 * effective state, so they change together.
 */
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;
public class Accordion : ComponentBase
{
    [Parameter] public RenderFragment? Header { get; set; }
    [Parameter] public RenderFragment? Body { get; set; }
    [Parameter] public RenderFragment? AdditionalAction { get; set; }
    [Parameter] public RenderFragment? UnderHeaderContent { get; set; }
    [Parameter] public bool InitiallyExpanded { get; set; }
    [Parameter] public bool DisableExpansion { get; set; }
    [Parameter] public bool FilledIcon { get; set; }
    [Parameter] public bool DisableMargin { get; set; }
    [Parameter] public bool DisableActiveHeaderColour { get; set; }
    [Parameter] public bool DisableHeaderPadding { get; set; }
    [Parameter] public bool AlignHeaderTop { get; set; }
    [Parameter] public bool PlusIcon { get; set; }
    [Parameter] public EventCallback OnAccordionExpanded { get; set; }
    [Parameter] public EventCallback OnAccordionCollapsed { get; set; }
    /// <summary>
    /// When non-null this wins over the internal _expanded, so the parent owns the state and clicks
    /// only raise callbacks.
    /// </summary>
    [Parameter] public bool? Expanded { get; set; }
    [Parameter] public bool HideAccordionIcon { get; set; }
    [Parameter] public string Id { get; set; } = string.Empty;
    [Parameter] public string IconClass { get; set; } = string.Empty;

    public bool IsExpanded => _isExpanded;
    /// <summary>
    /// Effective state: Expanded null with _expanded true gives true; Expanded false gives false
    /// whatever _expanded holds.
    /// </summary>
    private bool _isExpanded => Expanded.HasValue ? Expanded.Value : _expanded;
    private bool _expanded;

    /// <summary>
    /// The active header class is empty when collapsed, and also when expanded if
    /// DisableActiveHeaderColour is set.
    /// </summary>
    private string _headerClass => _isExpanded ? DisableActiveHeaderColour ? "" : "accordion__header--active" : "";
    private string _rotateClass => _isExpanded ? "accordion__header__icon--rotate" : "";
    private string _iconClass => _isExpanded ? "accordion__header__icon--active" : "";
    private string _iconFill => FilledIcon ? "accordion__header__icon--filled" : "";
    private string _marginDisabled => DisableMargin ? "accordion--no-margin" : "";
    private string _headerPadding => DisableHeaderPadding ? "p-0" : "";
    protected override void OnInitialized()
    {
        // OnInitialized runs once per instance, so a later change to InitiallyExpanded does not
        // reset _expanded.
        _expanded = InitiallyExpanded;
        base.OnInitialized();
    }

    public async Task ToggleExpanded()
    {
        // With expansion disabled there is no state change and no callback.
        if (DisableExpansion)
            return;

        // In controlled mode nothing local changes; the callback names the transition the parent
        // should make, and the view changes only if the parent updates Expanded.
        if (Expanded.HasValue)
        {
            if (Expanded.Value)
            {
                await OnAccordionCollapsed.InvokeAsync();
            }
            else
            {
                await OnAccordionExpanded.InvokeAsync();
            }
        }
        else
        {
            // The flip happens before the callback, so a handler reading IsExpanded sees the new
            // state.
            _expanded = !_expanded;
            if (_expanded)
            {
                await OnAccordionExpanded.InvokeAsync();
            }
            else
            {
                await OnAccordionCollapsed.InvokeAsync();
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per source position and must stay unique within this method
        // so the renderer can diff successive renders.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"accordion {_marginDisabled}");
        builder.AddAttribute(2, "id", Id);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", $"d-flex {(AlignHeaderTop ? "align-items-top" : "align-items-center")}");

        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "class", $"accordion__header {_headerClass} {_headerPadding} {_marginDisabled}");
        // Binding with this as receiver re-renders the accordion after ToggleExpanded finishes,
        // which is how uncontrolled toggles reach the screen.
        builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleExpanded));

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", PlusIcon ? "accordion__header--text-container" : "");
        builder.AddContent(10, Header);
        builder.CloseElement();

        // The icon is left out when expansion is disabled or explicitly hidden.
        if (!DisableExpansion && !HideAccordionIcon)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", $"accordion__header__icon {_iconClass} {_iconFill} {IconClass}");
            if (PlusIcon)
            {
                builder.OpenComponent<Icon>(13);
                // Both variants draw a vertical and a horizontal stroke. When expanded, the
                // vertical stroke switches from currentColor to a fully transparent colour, so
                // only the horizontal line shows.
                builder.AddAttribute(14, "Markup", _isExpanded
                    ? "<path d=\"M8.50064 15.7907V1.20737\" stroke=\"#FFFFFF00\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"/><path d=\"M15.7923 8.49902H1.20898\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"/>"
                    : "<path d=\"M8.50064 15.7907V1.20737\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"/><path d=\"M15.7923 8.49902H1.20898\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"/>");
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(15, "svg");
                builder.AddAttribute(16, "width", "12");
                builder.AddAttribute(17, "height", "7");
                builder.AddAttribute(18, "fill", "none");
                builder.AddAttribute(19, "xmlns", "http://www.w3.org/2000/svg");
                // The chevron gets the rotate class only while expanded.
                builder.AddAttribute(20, "class", _rotateClass);
                builder.AddMarkupContent(21, "<path d=\"m1 1 5 5 5-5\" stroke=\"currentColor\" stroke-width=\"1.4\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>");
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.AddMarkupContent(22, "\r\n        ");
        // AdditionalAction sits in the flex row beside the button, not inside it, so clicking it
        // does not toggle the accordion.
        builder.AddContent(23, AdditionalAction);
        builder.CloseElement();

        builder.AddMarkupContent(24, "\r\n    ");
        builder.OpenElement(25, "div");
        builder.AddContent(26, UnderHeaderContent);
        builder.CloseElement();

        builder.AddMarkupContent(27, "\r\n    ");
        builder.OpenComponent<AnimatedExpander>(28);
        // This passes the same value as _isExpanded, so the body opens and closes in step with the
        // header classes.
        builder.AddAttribute(29, "Open", Expanded.HasValue ? Expanded.Value : _expanded);
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(content => content.AddContent(31, Body)));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
