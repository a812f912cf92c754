/*
 * Renders a drop-down of rental packages and reports the user's choice back to the parent through
 * RentalPackageIdChanged. It follows Blazor's Value/ValueChanged pairing, so a parent can bind
 * RentalPackageId two-way. The markup is built by hand in BuildRenderTree, with the CssScope
 * attribute on each element so scoped styles apply. The change handler turns the browser's string
 * value into an int or null before it raises the callback.
 */
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class RentalPackageSelector : ComponentBase
{
    private const string CssScope = "b-vigxflwq5c";

    [Inject]
    private IStringLocalizer<RentalPackageSelector> _localizer { get; set; }

    [Parameter]
    public int? RentalPackageId { get; set; }

    [Parameter]
    public EventCallback<int?> RentalPackageIdChanged { get; set; }

    [Parameter]
    public Dictionary<int, string> PackageOptions { get; set; }

    [Parameter]
    public bool RequireSelection { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "rental-package-selector");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "select");
        // The option values are the PackageOptions keys, so RentalPackageId shows as selected only
        // when it equals one of those keys.
        builder.AddAttribute(4, "value", RentalPackageId);
        builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleRentalPackageSelectionChanged));
        builder.AddAttribute(6, CssScope);

        // When a selection is not required, an empty-valued placeholder comes first, and choosing
        // it sends null back through the handler.
        if (!RequireSelection)
        {
            builder.OpenElement(7, "option");
            builder.AddAttribute(8, "value", string.Empty);
            builder.AddAttribute(9, CssScope);
            builder.AddContent(10, _localizer["Select an option"].Value);
            builder.CloseElement();
        }

        // Sequence numbers 11 to 14 repeat for every option, which is how the render tree expects
        // loop output; a null PackageOptions throws here.
        foreach (var option in PackageOptions)
        {
            builder.OpenElement(11, "option");
            builder.AddAttribute(12, "value", option.Key);
            builder.AddAttribute(13, CssScope);
            builder.AddContent(14, option.Value);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
    }

    private async Task HandleRentalPackageSelectionChanged(ChangeEventArgs e)
    {
        // A select delivers its value as a string: "" becomes null, "42" becomes 42, and a
        // non-numeric string makes int.Parse throw. A value of any other type raises no callback.
        if (e.Value is string stringValue)
        {
            // If the value is an empty string, treat it as null
            if (string.IsNullOrEmpty(stringValue))
            {
                await RentalPackageIdChanged.InvokeAsync(null);
                return;
            }

            await RentalPackageIdChanged.InvokeAsync(int.Parse(stringValue));

            return;
        }

        if (e.Value is int intValue2)
        {
            await RentalPackageIdChanged.InvokeAsync(intValue2);
        }

    }

    private class PackageSelectionModel
    {
        [Required(ErrorMessage = "Please select a valid rental package.")]
        public int? RentalPackageId { get; set; }
    }
}
