/*
 * Renders one modal dialog for a ModalRequest and ModalInstance pair. The outer div acts as the
 * backdrop and takes focus after the first render, so Escape keydown events reach it. An inner
 * anchor stops click propagation, so clicks on the content never reach the backdrop's close
 * handler. Backdrop clicks and Escape both go through CloseModal, which cancels only when
 * DisableDismiss is off. The optional close button calls ModalInstance.Cancel directly. Fullscreen
 * and Dismissing are turned into CSS modifier classes by the helper properties at the end.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Evberel.Components.Client;
public class Modal : ComponentBase
{
    [Parameter]
    public ModalRequest ModalRequest { get; set; }

    [Parameter]
    public ModalInstance ModalInstance { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public bool Dismissing { get; set; }

    /// <summary>
    /// This is set by the capture during rendering, so it is null until the first render has
    /// finished.
    /// </summary>
    private ElementReference? _elementReference;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "evberel-modal " + _dismissing + " " + _fullscreen);
        // A tabindex of -1 lets the div take focus from code, and so receive keydown events,
        // without joining the tab order.
        builder.AddAttribute(2, "tabindex", "-1");
        builder.AddAttribute(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKey));
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
        builder.AddElementReferenceCapture(5, value => _elementReference = value);
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "evberel-modal__anchor");
        builder.AddEventStopPropagationAttribute(8, "onclick", true);
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "evberel-modal__content " + _noPadding);
        // When HideClose is set, no close button is rendered. Escape and backdrop clicks can still
        // close the modal unless DisableDismiss is also set.
        if (!ModalRequest.HideClose)
        {
            builder.OpenElement(11, "button");
            // This handler bypasses CloseModal, so the close button cancels even when
            // DisableDismiss is set.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ModalInstance.Cancel));
            builder.AddAttribute(13, "class", "evberel-modal__close " + _fixedIcon);
            builder.AddMarkupContent(14, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" fill=\"var(--evberel-primary-400)\" viewBox=\"0 0 16 16\"><path d=\"M16 8A8 8 0 1 1 0 8a8 8 0 0 1 16 0zM5.354 4.646a.5.5 0 1 0-.708.708L7.293 8l-2.647 2.646a.5.5 0 0 0 .708.708L8 8.707l2.646 2.647a.5.5 0 0 0 .708-.708L8.707 8l2.647-2.646a.5.5 0 0 0-.708-.708L8 7.293 5.354 4.646z\"></path></svg>");
            builder.CloseElement();
        }
        builder.AddContent(15, ChildContent);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void OnKey(KeyboardEventArgs eventArgs)
    {
        // The key code is compared after lowercasing, so "Escape" matches. A null Code gives a
        // null and does not match.
        if (eventArgs.Code?.ToLower() == "escape")
        {
            CloseModal();
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Focusing the backdrop once it exists routes keyboard input to OnKey without the user
            // clicking first.
            await _elementReference!.Value.FocusAsync();
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    private void CloseModal()
    {
        if (!ModalRequest.DisableDismiss)
            ModalInstance.Cancel();
    }

    // Styling Helpers
    private string _dismissing => Dismissing ? "evberel-modal--dismissing" : "";
    /// <summary>
    /// Fullscreen removes the content padding, adds the fullscreen modifier and switches the close
    /// icon to its fixed-position variant.
    /// </summary>
    private string _noPadding => ModalRequest.Fullscreen ? "evberel-modal__content--no-padding" : "";
    private string _fullscreen => ModalRequest.Fullscreen ? "evberel-modal--fullscreen" : "";
    private string _fixedIcon => ModalRequest.Fullscreen ? "evberel-modal__close--fixed" : "";
}
