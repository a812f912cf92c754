/*
 * Renders a checkbox styled as a sliding switch, with ChildContent as its caption. Both sit inside
 * one label element, so clicking the caption also toggles the box. Checked only sets the rendered
 * state; a change is reported through CheckedChanged and Checked is never updated here. The parent
 * must feed the new value back, typically through @bind-Checked.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client;

public partial class Toggle : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }
    
    [Parameter]
    public bool Checked { get; set; } = false;
    
    [Parameter]
    public EventCallback<bool> CheckedChanged { get; set; } 

    [Parameter]
    public bool Disabled { get; set; } = false;

    /// <summary>
    /// The disabled modifier goes on the outer label, so the slider and the caption can both be
    /// styled as disabled.
    /// </summary>
    private string _class => Disabled ? "toggle--disabled" : "";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "toggle " + _class);

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "toggle__wrapper");

        builder.OpenElement(4, "input");
        builder.AddAttribute(5, "disabled", Disabled);
        // For a checkbox, Blazor supplies the new checked state as a bool in
        // ChangeEventArgs.Value, which is why the unboxing cast works.
        builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => CheckedChanged.InvokeAsync((bool)e.Value!)));
        builder.AddAttribute(7, "type", "checkbox");
        builder.AddAttribute(8, "class", "toggle__box");
        builder.AddAttribute(9, "checked", Checked);
        builder.CloseElement();

        // The slider and ball are static markup; their look and movement come entirely from CSS
        // keyed on the checkbox state.
        builder.AddMarkupContent(11, "<div class=\"toggle__slider\"><span class=\"toggle__ball\"></span></div>");
        builder.CloseElement();

        builder.OpenComponent<Text>(13);
        builder.AddAttribute(14, "Typography", Typography.Label2);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(16, ChildContent)));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
