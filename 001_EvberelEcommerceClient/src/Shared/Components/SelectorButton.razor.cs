/*
 * Renders a small button whose look and text reflect three states: updating, selected, or neither.
 * Updating takes priority over selected, showing a spinner and updating text, and the check icon
 * appears only when the button is selected and not updating. Each text falls back to a shared
 * localized default when its parameter is null or empty.
 */
using Evberel.Ecommerce.Client.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components;
public class SelectorButton : ComponentBase
{
    [Inject]
    private IStringLocalizer<SharedLocalization> Localizer { get; set; } = default!;
    [Parameter]
    public bool Disabled { get; set; }
    [Parameter]
    public bool IsSelected { get; set; } = false;
    [Parameter]
    public bool IsUpdating { get; set; } = false;
    /// <summary>
    /// The plain Action is wrapped in an EventCallback with this component as receiver, so the
    /// button re-renders after each click.
    /// </summary>
    [Parameter]
    public Action OnClick { get; set; } = default!;
    [Parameter]
    public string SelectText { get; set; } = default!;
    [Parameter]
    public string SelectedText { get; set; } = default!;
    [Parameter]
    public string UpdatingText { get; set; } = default!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "button");
        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(1, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClick));
        // Adds the "disabled" class while updating and picks the border from IsSelected. For
        // example, not updating and selected gives "... align-items-center  border-primary".
        __builder.AddAttribute(2, "class", "btn btn-light btn-sm d-flex align-items-center " + (IsUpdating ? "disabled" : "") + " " + (IsSelected ? "border-primary" : "border-evberel-dark"));
        // The real HTML disabled attribute follows only Disabled. IsUpdating changes just the CSS
        // class.
        __builder.AddAttribute(3, "disabled", Disabled);
        if (IsUpdating)
        {
            __builder.AddMarkupContent(4, "<div class=\"spinner-border spinner-border-sm me-2\" role=\"status\"><span class=\"visually-hidden\">Updating...</span></div>");
        }
        if (IsSelected && !IsUpdating)
        {
            __builder.AddMarkupContent(5, "<i class=\"bi bi-check-circle-fill bfix text-primary me-2\"></i>");
        }
        // The label has the same priority as the icon: updating text, then selected text, then
        // select text, each falling back to its localized default.
        if (IsUpdating)
        {
            if (string.IsNullOrEmpty(UpdatingText))
            {
                __builder.AddContent(6, Localizer["Updating"]);
            }
            else
            {
                __builder.AddContent(7, UpdatingText);
            }
        }
        else if (IsSelected)
        {
            if (string.IsNullOrEmpty(SelectedText))
            {
                __builder.AddContent(8, Localizer["Selected"]);
            }
            else
            {
                __builder.AddContent(9, SelectedText);
            }
        }
        else if (string.IsNullOrEmpty(SelectText))
        {
            __builder.AddContent(10, Localizer["Select"]);
        }
        else
        {
            __builder.AddContent(11, SelectText);
        }
        __builder.CloseElement();
    }
}
