/*
 * Renders a clickable tile that shows DisplayName and is styled as selected or unselected. Each
 * click, unless Disabled, flips Selected inside the component, reports the new state through
 * ItemClickedCallback and re-renders. A parent re-render that passes its own Selected value
 * replaces the local flip.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;

public class ItemSelector : ComponentBase
{
    [Parameter]
    public string DisplayName { get; set; }

    [Parameter]
    public EventCallback<bool> ItemClickedCallback { get; set; }

    [Parameter]
    public bool Selected { get; set; } = false;

    [Parameter]
    public bool Disabled { get; set; } = false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The CSS class has three parts: fixed layout classes, then either the primary-colour
        // selected classes or bg-white, then the disabled modifier or an empty string. For
        // example, Selected true and Disabled false end with the selected classes plus a trailing
        // space.
        builder.AddAttribute(1, "class", "item-selector-container d-flex flex-row p-2 justify-content-center align-items-center gap-2 "
            + (Selected ? "evberel-bg--primary evberel-text--primary-contrast product-selector-container--selected" : "bg-white")
            + " " + (Disabled ? "item-selector-container--disabled" : ""));
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, VariantClicked));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex align-items-start gap-2 overflow-hidden text-nowrap text-overflow-ellipsis");
        builder.OpenComponent<Text>(5);
        builder.AddAttribute(6, "Class", "text-overflow-ellipsis overflow-hidden text-nowrap");
        builder.AddAttribute(7, "DisableMargin", true);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(9, DisplayName)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Clicks on a Disabled tile do nothing: Selected stays the same and the callback is not
    /// raised.
    /// </summary>
    private void VariantClicked()
    {
        if (Disabled == false)
        {
            Selected = !Selected;
            // The callback is not awaited, so StateHasChanged runs without waiting for the
            // parent's handler to finish.
            ItemClickedCallback.InvokeAsync(Selected);
            StateHasChanged();
        }
    }
}
