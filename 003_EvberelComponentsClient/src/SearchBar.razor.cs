/*
 * Renders a search field with an optional label, a clear button and a search button, building the
 * tree by hand in BuildRenderTree. Each keystroke goes through OnInput, which stores a normalized
 * term locally and reports it through SearchTermChanged, so a parent can bind SearchTerm both
 * ways. Both buttons forward their clicks to the parent's ClearSearch and Search callbacks. The
 * component never clears the term or runs a search on its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;

public partial class SearchBar : ComponentBase
{
    /// <summary>
    /// SVG path markup handed to IconButton through its Markup parameter; it is drawn in
    /// currentColor so it takes the text colour.
    /// </summary>
    private const string ClearIconMarkup = "<path fill=\"currentColor\" d=\"M.3 1.7A1 1 0 1 1 1.7.3L12 10.58 22.3.29a1 1 0 0 1 1.4 1.42L13.42 12l10.3 10.3a1 1 0 0 1-1.42 1.4L12 13.42 1.7 23.71a1 1 0 0 1-1.4-1.42L10.58 12 .29 1.7Z\"/>";

    /// <summary>
    /// SVG path markup for the icon inside the search button, also drawn in currentColor.
    /// </summary>
    private const string SearchIconMarkup = "<path fill=\"currentColor\" d=\"M16.781 15.678h.326l6.397 6.397a1.01 1.01 0 0 1-1.43 1.429l-6.455-6.456-.124-.125-.14.108a9.4 9.4 0 1 1 1.676-1.675l-.25.322ZM9.601 17A7.4 7.4 0 1 0 9.6 2.2a7.4 7.4 0 0 0 0 14.8Z\" />";

    [Parameter]
    public string? SearchTerm { get; set; }

    [Parameter]
    public EventCallback<string> SearchTermChanged { get; set; }

    [Parameter]
    public string? Placeholder { get; set; }

    [Parameter]
    public string? Label { get; set; }

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public EventCallback ClearSearch { get; set; }

    [Parameter]
    public EventCallback Search { get; set; }

    [Parameter]
    public bool AutoFocus { get; set; } = false;

    /// <summary>
    /// True when the term is null, empty or whitespace, or when the whole bar is disabled. For
    /// example, a SearchTerm of "   " disables the search button even while Disabled is false.
    /// </summary>
    private bool ActionsDisabled => string.IsNullOrWhiteSpace(SearchTerm) || Disabled;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        // The label block and its sequence numbers 1 to 8 exist only when Label has non-whitespace
        // text.
        if (!string.IsNullOrWhiteSpace(Label))
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "input__label-wrapper");
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "input__label");
            builder.OpenComponent<Text>(5);
            builder.AddAttribute(6, "Typography", Typography.Label3);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(8, Label)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex flex-row");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "input__field input__field--icon-end w-100");

        builder.OpenElement(13, "input");
        // Binding the value to SearchTerm lets a term set by the parent show up in the field on
        // the next render.
        builder.AddAttribute(14, "value", SearchTerm);
        builder.AddAttribute(15, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        builder.AddAttribute(16, "placeholder", Placeholder);
        builder.AddAttribute(17, "disabled", Disabled);
        builder.AddAttribute(18, "autofocus", AutoFocus);
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "input__field__icon input__field__icon--end");

        // The clear button is rendered only while the term has visible text, so an empty field
        // shows an empty icon slot.
        if (!string.IsNullOrWhiteSpace(SearchTerm))
        {
            builder.OpenComponent<IconButton>(22);
            builder.AddAttribute(23, "Size", 16);
            builder.AddAttribute(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSearch));
            builder.AddAttribute(25, "Markup", ClearIconMarkup);
            // Inside this branch the term is never blank, so ActionsDisabled here reduces to
            // Disabled.
            builder.AddAttribute(26, "Disabled", ActionsDisabled);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<Button>(28);
        builder.AddAttribute(29, "CssClass", "h-auto p-0 px-3");
        builder.AddAttribute(30, "Variant", Variant.Primary);
        builder.AddAttribute(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Search));
        builder.AddAttribute(32, "Disabled", ActionsDisabled);
        builder.AddAttribute(33, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.OpenComponent<Icon>(34);
            buttonBuilder.AddAttribute(35, "Markup", SearchIconMarkup);
            buttonBuilder.AddAttribute(36, "Size", 16);
            buttonBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void OnInput(ChangeEventArgs e)
    {
        // Null or whitespace-only input is stored as "", while any other text is kept untrimmed.
        // For example, "   " becomes "" but " a " stays " a ".
        SearchTerm = !string.IsNullOrWhiteSpace(e.Value?.ToString()) ? e.Value.ToString() : "";
        // Reports the normalized term to the parent, which is the channel a @bind-SearchTerm
        // binding listens on.
        SearchTermChanged.InvokeAsync(SearchTerm);
    }
}
