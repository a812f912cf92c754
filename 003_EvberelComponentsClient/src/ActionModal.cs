/*
 * Renders a confirmation dialog inside a modal: a title, optional text paragraphs and bullet list,
 * then a row of actions. The confirm button closes the cascaded ModalInstance with true. The
 * optional Cancel button calls Instance.Cancel, so the opener can tell the two outcomes apart.
 */
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;
public class ActionModal : ComponentBase
{
    /// <summary>
    /// It must be rendered where a ModalInstance cascades. The Cancel handler is bound from
    /// Instance while rendering, not only on click.
    /// </summary>
    [CascadingParameter] public ModalInstance Instance { get; set; } = null!;
    [Parameter] public string? Title { get; set; }
    [Parameter] public string? TitleClass { get; set; }
    [Parameter] public string? Content { get; set; }
    [Parameter] public List<string>? ListContent { get; set; }
    /// <summary>
    /// A further paragraph under Content, e.g. the warning that a line's add-ons go with it.
    /// </summary>
    [Parameter] public string? AddonContent { get; set; }
    [Parameter] public bool HideCancel { get; set; }
    [Parameter] public bool TextCenter { get; set; } = true;
    [Parameter] public string ActionText { get; set; } = "Confirm";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // TextCenter defaults to true, so text is centred unless a caller turns it off.
        builder.AddAttribute(1, "class", TextCenter ? "action-modal__text--center" : "");

        builder.OpenComponent<Text>(2);
        builder.AddAttribute(3, "Typography", Typography.Subheading1);
        builder.AddAttribute(4, "Class", TitleClass);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(title => title.AddContent(6, Title)));
        builder.CloseComponent();

        // Null, empty or whitespace-only Content produces no paragraph at all.
        if (!string.IsNullOrWhiteSpace(Content))
        {
            builder.OpenComponent<Text>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, Content)));
            builder.CloseComponent();
        }

        // The add-on paragraph follows the same whitespace rule and always comes after Content.
        if (!string.IsNullOrWhiteSpace(AddonContent))
        {
            builder.OpenComponent<Text>(29);
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, AddonContent)));
            builder.CloseComponent();
        }

        // A null or empty list renders no ul element.
        if (ListContent != null && ListContent.Any())
        {
            builder.OpenElement(10, "ul");
            builder.AddAttribute(11, "class", "action-modal__list");
            // Every li reuses the same sequence numbers, which is allowed inside a loop. Each
            // lambda captures that iteration's item, because foreach gives a fresh variable per
            // pass.
            foreach (string item in ListContent)
            {
                builder.OpenElement(12, "li");
                builder.OpenComponent<Text>(13);
                builder.AddAttribute(14, "DisableMargin", true);
                builder.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, item)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        // The action row is outside this wrapper, so the centring class does not apply to the
        // buttons.
        builder.CloseElement();

        builder.AddMarkupContent(17, "\r\n\r\n");
        builder.OpenComponent<ModalActions>(18);
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(actions =>
        {
            actions.OpenComponent<Button>(20);
            // Passing true as the close result marks the dialog as confirmed rather than
            // dismissed.
            actions.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Instance.Close(true)));
            actions.AddAttribute(22, "ChildContent", (RenderFragment)(label => label.AddContent(23, ActionText)));
            actions.CloseComponent();

            // With HideCancel the dialog offers only the confirm action.
            if (!HideCancel)
            {
                actions.OpenComponent<Button>(24);
                actions.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
                actions.AddAttribute(26, "Variant", Variant.Tertiary);
                actions.AddAttribute(27, "ChildContent", (RenderFragment)(label => label.AddContent(28, "Cancel")));
                actions.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
