/*
 * Renders an add-on card that wraps AddOnBase with an image and a quantity stepper limited to 0–10
 * in steps of 1. Edits from the QuantityEditor go through the _quantity setter, which stores an
 * integer count and hands it to a debouncer. When the debouncer fires, UpdateQuantity reports the
 * count, unit price and extra id to the parent through QuantityUpdated. OnInitializedAsync must
 * create the debouncer and seed the count from Quantity before any edit arrives.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Models;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;

public class AddOnStepperCard : ComponentBase
{
    /// <summary>
    /// Holds the integer count shown by both AddOnBase and the stepper. It is copied from Quantity
    /// once at initialization, so later changes to the Quantity parameter do not reset it.
    /// </summary>
    private int _backQuantity;

    [Parameter] public string Title { get; set; }

    [Parameter] public string Description { get; set; }

    [Parameter] public string MoreInformation { get; set; } = "";

    [Parameter] public string Image { get; set; } = "";

    [Parameter] public ViewModel.Shared.Models.EProduct.EProductExtraType ExtraType { get; set; }

    [Parameter] public decimal? UnitPrice { get; set; }

    [Parameter] public int ExtraId { get; set; }

    [Parameter] public int Quantity { get; set; }

    [Parameter] public EventCallback<EProductExtra> QuantityUpdated { get; set; }

    private DebouncerCallback<decimal> _debouncer { get; set; }

    /// <summary>
    /// The setter truncates the editor's decimal to an int, so 2.7 becomes 2, then passes the
    /// stored count to the debouncer. If it ran before OnInitializedAsync created _debouncer, the
    /// Invoke call would hit a null reference.
    /// </summary>
    private decimal _quantity
    {
        get { return _backQuantity; }
        set
        {
            _backQuantity = (int)value;
            _debouncer.Invoke(_backQuantity);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AddOnBase>(0);
        builder.AddAttribute(1, "Title", Title);
        builder.AddAttribute(2, "Description", Description);
        builder.AddAttribute(3, "UnitPrice", UnitPrice);
        builder.AddAttribute(4, "MoreInformation", MoreInformation);
        // Passes the stored count rather than the Quantity parameter, so the header reflects edits
        // made in the stepper.
        builder.AddAttribute(5, "Quantity", (int?)_backQuantity);
        builder.AddAttribute(6, "AddOnContent", (RenderFragment)(content =>
        {
            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "d-flex w-100 flex-column flex-md-row justify-content-md-between align-items-center");
            content.AddAttribute(9, "b-1zbahjlwoj");

            content.OpenElement(10, "img");
            content.AddAttribute(11, "src", Image);
            content.AddAttribute(12, "b-1zbahjlwoj");
            content.CloseElement();

            content.OpenElement(14, "div");
            content.AddAttribute(15, "class", "col-12 col-md-3");
            content.AddAttribute(16, "b-1zbahjlwoj");

            content.OpenComponent<QuantityEditor>(17);
            content.AddAttribute(18, "Pill", true);
            content.AddAttribute(19, "Min", (decimal?)0m);
            content.AddAttribute(20, "StepAmount", 1m);
            content.AddAttribute(21, "Max", (decimal?)10m);
            content.AddAttribute(22, "Value", _quantity);
            // Each editor change goes through the _quantity setter, so it reaches QuantityUpdated
            // only via the debouncer.
            content.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => { _quantity = value; }));
            content.CloseComponent();

            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        _debouncer = new DebouncerCallback<decimal>(UpdateQuantity, DebouncerExtensions.DefaultDebouncerTimer);
        _backQuantity = Quantity;
        await base.OnInitializedAsync();
    }

    private async Task UpdateQuantity(decimal value)
    {
        // Sends _backQuantity rather than the value argument, so the parent receives the count
        // held at the moment the debounced call runs.
        await QuantityUpdated.InvokeAsync(new EProductExtra { Quantity = _backQuantity, Amount = UnitPrice, ExtraId = ExtraId});
    }


    [Inject] private IStringLocalizer<AddOnStepperCard> _localizer { get; set; }

}
