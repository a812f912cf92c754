/*
 * Lets the user choose events or tiered prices for the product selection supplied by a cascading
 * ProductSelectionContext, and shows a summary of chosen events. The render tree is built by hand
 * and switches on a mode field. In Edit mode, variants with tiered pricing or sub-variant infos
 * get a TieredPriceSelector, and other variants get an EventSelector whose search callback loads
 * events from the API. Picks are forwarded to the context. The component itself keeps only the
 * mode, the last attribute selections and the last loaded events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;
public class ProductEventSelector : ComponentBase
{
    [CascadingParameter]
    public ProductSelectionContext? ProductSelectionContext { get; set; }

    public List<AttributeSelection> _attributeSelections { get; init; } = new();

    [Parameter]
    public EventSelectorMode DefaultEventEditMode { get; set; }

    [Parameter]
    public bool CanChangeMode { get; set; } = false;

    [Inject]
    private IEvberelBannerService _evberelBannerService { get; set; }
    
    [Inject] 
    private IEProductApi _eProductApi { get; set; }

    [Inject] 
    private IStringLocalizer<ProductEventSelector> _localizer { get; set; }

    /// <summary>
    /// Attribute filters reported with the most recent event pick; null until the first pick, and
    /// while null the context's AttributeSelections are passed to EventSelector instead.
    /// </summary>
    private List<AttributeSelection>? _attributeSelected;
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Nothing renders until the context, selection, variant and attribute list all exist;
        // _attributes is null when the product has no AvailableEventFilterAttributes, so such
        // products render nothing.
        if(this.ProductSelectionContext is not null && _productSelection is not null &&  _productSelection.Variant is not null && _attributes is not null)
        {
            switch (_currentMode)
            {
                case EventSelectorMode.Edit:
                    // The tiered-price editor wins when either condition holds, even if the
                    // variant also has component products.
                    if (_productSelection.Variant.IsTieredPriceProduct || _productSelection.Variant.EProductSubVariantInfos.Any())
                    {
                        __builder.OpenComponent<TieredPriceSelector>(0);
#pragma warning disable CS0618
                        // Falls back to the variant's own Id when CoreProductId is 0, e.g.
                        // CoreProductId 0 and Id 42 sends 42.
                        __builder.AddAttribute(1, "VariantCoreProductId", _productSelection.Variant.CoreProductId == 0 ? _productSelection.Variant.Id : _productSelection.Variant.CoreProductId);
#pragma warning restore CS0618
                        __builder.AddAttribute(2, "CoreProductNameIds", _coreProductNameIds);
                        __builder.AddAttribute(3, "OnPriceSelected", EventCallback.Factory.Create<TieredPriceSelection>(this, HandleTieredPriceSelected));
                        __builder.AddAttribute(4, "OnPricesRefreshed", EventCallback.Factory.Create(this, HandlePricesRefreshed));
                        __builder.AddAttribute(5, "TieredPriceSelections", _productSelection.TieredPriceSelections);
                        __builder.AddAttribute(6, "ProductName", _productSelection.Product.Name);
                        __builder.CloseComponent();
                    }
                    else
                    {
                        __builder.OpenComponent<EventSelector>(7);
                        __builder.AddAttribute(8, "ExpandCards", true);
                        // Prefers the filters from the last pick so the selector reopens with what
                        // the user chose, not the context's original list.
                        __builder.AddAttribute(9, "AttributeSelections", _attributeSelected ?? _productSelection.AttributeSelections);
                        __builder.AddAttribute(10, "EventSelections", _productSelection.EventSelections);
                        __builder.AddAttribute(11, "OnEventSelected", EventCallback.Factory.Create<(EventSelection eventSelection, List<AttributeSelection> attributeSelections)>(this, e => HandleEventSelected(e.eventSelection, e.attributeSelections)));
                        __builder.AddAttribute(12, "ProductName", _productSelection.Product.Name);
                        __builder.AddAttribute(13, "CoreProductId", _productSelection.Variant.CoreProductId);
                        // Passed as a delegate, so the child decides when to search and gets back
                        // the list that SearchEProductEvents returns.
                        __builder.AddAttribute(14, "SearchEventsFunc", new Func<EProductEventRequest, Task<List<EProductEventResponse>>>(SearchEProductEvents));
                        // Read at render time from the monitor that wraps the API call in
                        // SearchEProductEvents.
                        __builder.AddAttribute(15, "IsLoading", _eventSelectorActivityMonitor.IsLoading);
                        __builder.AddAttribute(16, "ComponentProducts", _productSelection.Variant.ComponentProducts);
                        __builder.AddAttribute(17, "ComponentProductMode", _productSelection.Variant.ComponentProducts.Any());
                        __builder.CloseComponent();
                    }

                    // The Finished button only appears when mode switching is allowed; clicking it
                    // returns to Summary.
                    if (CanChangeMode)
                    {
                        __builder.OpenElement(18, "div");
                        __builder.AddAttribute(19, "class", "finished-button-container");
                        __builder.AddAttribute(20, "b-7vnxblbkzw");
                        __builder.OpenComponent<Button>(21);
                        __builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleEditDoneButtonClicked));
                        __builder.AddAttribute(23, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.AddContent(24, (string)_localizer["Finished"]);
                        }));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    break;

                // Every mode other than Edit shows the summary, whose Edit button is always shown
                // regardless of CanChangeMode.
                default:
                    __builder.OpenComponent<EventSelectionSummary>(25);
                    __builder.AddAttribute(26, "EventSelections", _productSelection.EventSelections);
                    __builder.AddAttribute(27, "OnEditButtonClicked", EventCallback.Factory.Create(this, HandleEditButtonClicked));
                    __builder.AddAttribute(28, "ShowEditButton", true);
                    __builder.CloseComponent();
                    break;
            }
        }
    }

    /// <summary>
    /// Mode is seeded only while still null, so later parameter updates never override a mode the
    /// user switched to; changing DefaultEventEditMode afterwards has no effect.
    /// </summary>
    protected override Task OnParametersSetAsync()
    {
        if (_currentMode is null)
        {
            _currentMode = DefaultEventEditMode;
        }
        return base.OnParametersSetAsync();
    }

    private EventSelectorMode? _currentMode { get; set; }

    private ProductSelectionState? _productSelection  => this.ProductSelectionContext?.ProductSelection;

    /// <summary>
    /// Recomputed and re-sorted by DisplayOrder on every access.
    /// </summary>
    private List<AttributeResponse>? _attributes => _productSelection?.Product.AvailableEventFilterAttributes?.OrderBy(x => x.DisplayOrder).ToList();

    private IEnumerable<EProductComponentResponse>? _componentProducts => _productSelection?.Variant?.ComponentProducts.OrderBy(x => x.DisplayOrder);

    /// <summary>
    /// A nonzero CoreProductId yields one entry (variant name, CoreProductId); otherwise each
    /// sub-variant is listed in DisplayOrder, e.g. sub-variants with orders 2 and 1 produce the
    /// order-1 entry first. Only read inside the render guard, where Variant is non-null.
    /// </summary>
    private List<(string Name, int Id)> _coreProductNameIds => 
        _productSelection.Variant.CoreProductId != 0 ? new List<(string Name, int Id)>() { (Name: _productSelection.Variant.Name, Id: _productSelection.Variant.CoreProductId) } :
        _productSelection.Variant.EProductSubVariantInfos.OrderBy(sv => sv.DisplayOrder).Select(sv => (Name: sv.Name, Id: sv.CoreProductId)).ToList();

    private ActivityMonitor _eventSelectorActivityMonitor = new ActivityMonitor();
    /// <summary>
    /// Starts empty and keeps the last successful result.
    /// </summary>
    private List<EProductEventResponse> _events = new List<EProductEventResponse>();
    /// <summary>
    /// On success the stored list is replaced and returned. On failure an error banner shows the
    /// errors joined by commas, and the previously loaded list is returned unchanged, which is
    /// empty if no search has succeeded yet.
    /// </summary>
    private async Task<List<EProductEventResponse>> SearchEProductEvents(EProductEventRequest request)
    {
        Response<List<EProductEventResponse>> response = await _eventSelectorActivityMonitor.RunTask(_eProductApi.GetProductEventsByCoreProductId(request));

        if (response.Success)
        {
            _events = response.Result;
        }
        else
        {
            _evberelBannerService.Open(new BannerRequest(String.Join(",", response.Errors), BannerVariant.Error, 3000));
        }
        return _events;
    }

    /// <summary>
    /// The filters are stored before awaiting the context, so the re-render after this callback
    /// passes them to EventSelector.
    /// </summary>
    private async Task HandleEventSelected(EventSelection eventSelection, List<AttributeSelection> attributeSelections)
    {
        _attributeSelected = attributeSelections;
        if (this.ProductSelectionContext is not null)
        {
            await this.ProductSelectionContext.HandleEventSelected(eventSelection);
        }
    }

    private async Task HandleTieredPriceSelected(TieredPriceSelection tieredPriceSelection)
    {
        if (this.ProductSelectionContext is not null)
        {
            await this.ProductSelectionContext.HandleTieredPriceSelected(tieredPriceSelection);
        }
    }

    /// <summary>
    /// A price refresh clears the context's tiered selections, so picks made against the old prices
    /// do not stay selected.
    /// </summary>
    private async Task HandlePricesRefreshed()
    {
        if (this.ProductSelectionContext is not null)
        {
            await this.ProductSelectionContext.ClearTieredPriceSelections();
        }
    }

    /// <summary>
    /// No explicit StateHasChanged is needed here or in the next handler; callbacks created with
    /// this component as receiver re-render it when they finish.
    /// </summary>
    private void HandleEditButtonClicked()
    {
        _currentMode = EventSelectorMode.Edit;
    }

    private void HandleEditDoneButtonClicked()
    {
        _currentMode = EventSelectorMode.Summary;
    }
}
