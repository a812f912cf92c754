/*
 * Forwards one add-on's user edits (quantity, payment plan, rental package) to the cascaded
 * ProductSelectionContext, building edited copies of AddOnSelection with `with` instead of
 * changing it in place, and awaits each context call through this component's ActivityMonitor.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

public partial class ProductAddOnControl
{
    [CascadingParameter] public ProductSelectionContext? ProductSelectionContext { get; set; }

    [EditorRequired]
    [Parameter] public AddOnSelection? AddOnSelection { get; set; }

    async Task HandleAddOnQuantityChange(int quantity)
    {
        // If either value is missing, such as when the control renders outside a selection
        // context, the change is dropped without any error.
        if (this.ProductSelectionContext is not null && this.AddOnSelection is not null)
        {
            // The copy also sets HasSelection, so any quantity change, even to 0, marks the add-on
            // as selected.
            await _activityMonitor.RunTask(
                this.ProductSelectionContext.HandleAddOnSelectionChange(
                    this.AddOnSelection with { Quantity = quantity, HasSelection = true }
                )
            );
        }
    }

    async Task HandlePaymentPlanSelectionChange(bool isSelected)
    {
        if (this.ProductSelectionContext is not null && this.AddOnSelection is not null)
        {
            // Unlike the other handlers, this one passes the add-on and the flag rather than an
            // edited copy of the selection.
            await _activityMonitor.RunTask(
                this.ProductSelectionContext.HandleSelectAddonPaymentPlan(
                    this.AddOnSelection.AddOn,
                    isSelected
                )
            );
        }
    }

    async Task HandleRentalPackageSelected(int? rentalPackageId)
    {
        if (this.ProductSelectionContext is not null && this.AddOnSelection is not null)
        {
            // Only the package id changes, and HasSelection keeps its current value. A null id is
            // passed on as is.
            await _activityMonitor.RunTask(
                this.ProductSelectionContext.HandleAddOnSelectionChange(
                    this.AddOnSelection with { SelectedRentalPackageId = rentalPackageId, }
                )
            );
        }
    }

    [Inject] private IStringLocalizer<ProductAddOnControl> _localizer { get; set; } = null!;
    /// <summary>
    /// All three handlers await their tasks through this one instance.
    /// </summary>
    private ActivityMonitor _activityMonitor = new();

}
