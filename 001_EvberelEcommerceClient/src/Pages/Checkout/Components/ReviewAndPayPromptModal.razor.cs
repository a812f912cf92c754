/*
 * Renders the body and buttons of a confirmation dialog shown inside a modal host. The Title is
 * always shown. ProductName, Content, AddonContent and WarningContent each appear only when they
 * contain non-whitespace text. The action button closes the modal with true, and the optional
 * Cancel button calls Instance.Cancel. The opener receives either outcome through the cascaded
 * ModalInstance.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class ReviewAndPayPromptModal : ComponentBase
{
    /// <summary>
    /// Cascaded by the enclosing modal, so this component must be rendered inside one; both buttons
    /// call into it.
    /// </summary>
    [CascadingParameter] public ModalInstance Instance { get; set; } = default!;

    [Parameter] public string Title { get; set; }
    [Parameter] public string ProductName { get; set; }
    [Parameter] public string Content { get; set; }
    [Parameter] public string AddonContent { get; set; }
    [Parameter] public string WarningContent { get; set; }
    /// <summary>
    /// Default label in plain English, not localized here; parents can override it.
    /// </summary>
    [Parameter] public string ActionText { get; set; } = "Confirm";
    [Parameter] public bool HideCancel { get; set; }
    /// <summary>
    /// When true, the default, the container gets the centering class.
    /// </summary>
    [Parameter] public bool TextCenter { get; set; } = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // When TextCenter is false, only the base classes remain, followed by a trailing space.
        builder.AddAttribute(1, "class", "d-flex flex-column gap-1 pb-4 " + (TextCenter ? "action-modal__text--center" : ""));

        builder.OpenComponent<Text>(2);
        builder.AddAttribute(3, "Typography", Typography.H6);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(5, Title);
        }));
        builder.CloseComponent();

        // A null, empty or whitespace-only value counts as absent, and the same rule applies to
        // the three optional blocks below.
        if (!string.IsNullOrWhiteSpace(ProductName))
        {
            builder.OpenComponent<Text>(6);
            builder.AddAttribute(7, "Typography", Typography.Subtitle1);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(9, ProductName);
            }));
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(Content))
        {
            builder.OpenComponent<Text>(10);
            builder.AddAttribute(11, "Typography", Typography.Body1);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(13, Content);
            }));
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(AddonContent))
        {
            // No Typography is passed here, so Text falls back to its own default.
            builder.OpenComponent<Text>(14);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(16, AddonContent);
            }));
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(WarningContent))
        {
            builder.OpenComponent<Text>(17);
            builder.AddAttribute(18, "Typography", Typography.Caption);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
            {
                // Wraps the warning text in a span so the text-danger class colours it inside the
                // caption.
                content.OpenElement(20, "span");
                content.AddAttribute(21, "class", "text-danger");
                content.AddContent(22, WarningContent);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();

        builder.AddMarkupContent(23, "\r\n\r\n");

        builder.OpenComponent<ModalActions>(24);
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(actions =>
        {
            actions.OpenComponent<Button>(26);
            // Passes true as the modal's result, which lets the opener tell a confirm apart from a
            // cancel.
            actions.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Instance.Close(true)));
            actions.AddAttribute(28, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(29, ActionText);
            }));
            actions.CloseComponent();

            // With HideCancel set, the action button is the only control rendered.
            if (!HideCancel)
            {
                actions.OpenComponent<Button>(30);
                // The method group binds to the Instance present at render time.
                actions.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
                actions.AddAttribute(32, "Variant", Variant.Text);
                actions.AddAttribute(33, "ChildContent", (RenderFragment)(content =>
                {
                    // Literal English label, not routed through a localizer.
                    content.AddContent(34, "Cancel");
                }));
                actions.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
