/*
 * Shows a paged carousel of up-sell products taken from the bootstrap settings' product ID list,
 * leaving out the product currently displayed. Products are fetched through the product API, then
 * re-keyed 0..n-1 in the order of the configured IDs. A window of one to three consecutive keys,
 * wrapping at the end, is rendered depending on viewport width. The width comes from a JavaScript
 * module that calls InitializeView and OnResize, and only when the runtime is in-process. Previous
 * and Next shift the window start, and DisposeAsync detaches the listener and releases both JS and
 * .NET references.
 */
namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.Shared.TUICs;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct.EProductViewModels;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Shared.Client.StateManagement;

public partial class ProductsCarousel : ComponentBase, IAsyncDisposable
{
    [Parameter] public int CurrentProduct { get; set; }
    [Inject] private IJSRuntime _jsRuntime { get; set; } = default!;
    [Inject] private BootstrapService _bootstrapService { get; set; } = null!;
    [Inject] private IStringLocalizer<ProductsCarousel> _localizer { get; set; } = null!;
    [Inject] private IEProductApi _eProductApi { get; set; } = null!;

    /// <summary>
    /// Key in _productDict of the first visible product; it is reset to 0 whenever the carousel is
    /// rebuilt.
    /// </summary>
    int _activeProductIndex;

    private ScreenType _screenType { get; set; }
    private ActivityMonitor _monitor = new ActivityMonitor();

    private List<EProductLiteResponse> _products = new List<EProductLiteResponse>();
    private Dictionary<int, EProductLiteResponse> _productDict = new Dictionary<int, EProductLiteResponse>();
    /// <summary>
    /// Dictionary keys to render, in display order, rebuilt by UpdateVisibleProducts.
    /// </summary>
    private List<int> _visibleKeys = new List<int>();
    private List<int> _productIds = new List<int>();
    /// <summary>
    /// IDs already requested, used to avoid repeating the fetch for the same ID list.
    /// </summary>
    private List<int> _previousProductIds = new List<int>();

    /// <summary>
    /// Starts at one item and zero width, which is the mobile layout, until JavaScript reports the
    /// real width.
    /// </summary>
    private int _numVisibleItems = 1;
    private int _width = 0;
    private IJSInProcessObjectReference? _handler;
    private DotNetObjectReference<ProductsCarousel>? _dotnetReference;

    protected override async Task OnInitializedAsync()
    {
        // When the runtime is not in-process, no module is imported, _handler stays null, and the
        // layout keeps its mobile default.
        if (_jsRuntime is not IJSInProcessRuntime) return;

        // The .NET reference is created before the JS calls so the module can invoke OnResize and
        // InitializeView back on this instance.
        _dotnetReference = DotNetObjectReference.Create(this);
        var module = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>(
            "import", $"./Pages/Shop/Components/ProductsCarousel.razor.js");
        _handler = module;
        await _handler.InvokeVoidAsync("resizeListener", _dotnetReference);
        await _handler.InvokeVoidAsync("initializeViewPort", _dotnetReference);
    }

    /// <summary>
    /// Runs on every parameter change, for example a new CurrentProduct, so the carousel is rebuilt
    /// each time even when no fetch happens.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        _productIds = (await _bootstrapService.BootstrapInfoWrapper.LazyGet()).Settings.UpSellProductIds;
        // If there are already products or if the product IDs are all the same as previously, skip API call
        if (!_products.Any() && !(_productIds.All(id => _previousProductIds.Contains(id))))
        {
            // The IDs are recorded before the call. If the call fails, _products stays empty and
            // the same ID list is not requested again on later parameter sets. An empty ID list
            // never triggers a call, because All is true for an empty sequence.
            _previousProductIds.AddRange(_productIds);
            // RunTask routes the request through the monitor that the ActivityStatusView in the
            // render tree observes.
            var productsResponse = await _monitor.RunTask(_eProductApi.GetUpSellProductLites(_productIds));
            if (productsResponse.Success)
            {
                _products = productsResponse.Result;
            }
        }

        // Re-applies the last known width so _numVisibleItems is current before the visible window
        // is computed.
        GetScreenType(_width);
        InitialiseCarousel();
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Excludes the current product and orders the rest by their position in the configured ID
    /// list. An ID missing from that list gets IndexOf -1 and sorts first. For example, IDs [7,3,9]
    /// with CurrentProduct 3 give keys 0→7 and 1→9.
    /// </summary>
    private void InitialiseCarousel()
    {
        _productDict.Clear();
        _activeProductIndex = 0;
        int count = 0; //monotonic dict to contain ordered products
        var products = _products.Where(p => p.Id != CurrentProduct).OrderBy(p => _productIds.IndexOf(p.Id));
        foreach (var product in products)
        {
            _productDict[count++] = product;
        }

        UpdateVisibleProducts(_activeProductIndex);
    }

    /// <summary>
    /// Steps back one key, wrapping from 0 to the last key. The buttons that call this render only
    /// when there are more products than visible slots.
    /// </summary>
    private void Previous()
    {
        _activeProductIndex = _activeProductIndex == 0 ? _productDict.Count() - 1 : _activeProductIndex - 1;
        UpdateVisibleProducts(_activeProductIndex);
    }

    /// <summary>
    /// Steps forward one key, wrapping from the last key back to 0.
    /// </summary>
    private void Next()
    {
        _activeProductIndex = _activeProductIndex == _productDict.Count() - 1 ? 0 : _activeProductIndex + 1;
        UpdateVisibleProducts(_activeProductIndex);
    }

    [JSInvokable]
    public void OnResize(int width, int height)
    {
        _width = width;
        GetScreenType(_width);
        UpdateVisibleProducts(_activeProductIndex);
        this.StateHasChanged();

    }

    [JSInvokable]
    public void InitializeView(int width, int height)
    {
        _width = width;
        GetScreenType(_width);
    }

    /// <summary>
    /// Fills _visibleKeys with _numVisibleItems consecutive keys starting at active, wrapping with
    /// modulo, and skips duplicates when there are fewer products than slots. For example, 5
    /// products with active 4 and 3 slots give 4, 0, 1, while 2 products with 3 slots give 0, 1.
    /// With an empty dictionary the list is left unchanged.
    /// </summary>
    private void UpdateVisibleProducts(int active)
    {
        if (_productDict.Count > 0)
        {
            _visibleKeys.Clear();
            for (var i = 0; i < _numVisibleItems; i++)
            {
                var currentProductIndex = (active + i) % _productDict.Count;
                if (!_visibleKeys.Contains(currentProductIndex))
                {
                    _visibleKeys.Add(currentProductIndex);
                }
            }
        }
    }

    /// <summary>
    /// Below 768 is Mobile with 1 item, 768 to 1023 is Tablet with 2, and anything wider is Desktop
    /// with 3.
    /// </summary>
    public void GetScreenType(int screenWidth)
    {
        switch (screenWidth)
        {
            case < 768:
                _screenType = ScreenType.Mobile;
                _numVisibleItems = 1;
                break;

            case >= 768 and < 1024:
                _screenType = ScreenType.Tablet;
                _numVisibleItems = 2;
                break;

            default:
                _screenType = ScreenType.Desktop;
                _numVisibleItems = 3;
                break;
        }
    }

    /// <summary>
    /// Splits the 12-column Bootstrap grid evenly, so 1, 2 or 3 items give widths of 12, 6 or 4.
    /// </summary>
    private int GetColumnSize(int numVisibleItems)
    {
        return 12 / numVisibleItems;
    }
    /// <summary>
    /// Releases the .NET reference first, then asks the module to remove its resize listener before
    /// disposing the module. When no module was imported, no JS call is made.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _dotnetReference?.Dispose();

        if (_handler is not null)
        {
            await _handler.InvokeVoidAsync("removeResizeEventListner");
            await _handler.DisposeAsync();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The carousel markup sits in the Loaded fragment of ActivityStatusView, which is bound to
        // the same monitor as the product fetch.
        __builder.OpenComponent<ActivityStatusView>(0);
        __builder.AddAttribute(1, "Monitor", (IStateMonitor)_monitor);
        __builder.AddAttribute(2, "SuppressReloadingState", true);
        __builder.AddAttribute(3, "Loaded", (RenderFragment)(loadedBuilder =>
        {
            // Renders nothing when every up-sell product was filtered out or no keys are visible.
            if (!_productDict.Any() || !_visibleKeys.Any()) return;

            loadedBuilder.OpenElement(4, "div");
            loadedBuilder.AddAttribute(5, "class", "carousel mx-3 mx-md-0 my-2 overflow-hidden");

            loadedBuilder.OpenElement(6, "div");
            loadedBuilder.OpenComponent<Text>(7);
            loadedBuilder.AddAttribute(8, "Typography", Typography.P1);
            loadedBuilder.AddAttribute(9, "DisableMargin", true);
            loadedBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(11, _localizer["Guests also bought"].Value)));
            loadedBuilder.CloseComponent();
            loadedBuilder.CloseElement();

            loadedBuilder.OpenElement(12, "div");
            loadedBuilder.AddAttribute(13, "class", "row g-2 flex-nowrap justify-content-center");
            // Take caps the list at the current slot count, and the lookup drops any key missing
            // from the dictionary.
            var visibleProducts = _visibleKeys
                .Take(_numVisibleItems)
                .Select(key => _productDict.TryGetValue(key, out var product) ? product : null)
                .Where(product => product != null);
            foreach (var product in visibleProducts)
            {
                loadedBuilder.OpenElement(14, "div");
                // Each column spans the full row below Bootstrap's md breakpoint and shares the
                // row evenly from md upward.
                loadedBuilder.AddAttribute(15, "class", $"col-12 col-md-{GetColumnSize(_numVisibleItems)} d-flex product-stamp-container");
                loadedBuilder.OpenComponent<ProductStamp>(16);
                loadedBuilder.AddAttribute(17, "Class", "d-flex flex-grow-1");
                loadedBuilder.AddAttribute(18, "Product", product!);
                loadedBuilder.AddAttribute(19, "IsInProductCarousel", true);
                loadedBuilder.CloseComponent();
                loadedBuilder.CloseElement();
            }
            loadedBuilder.CloseElement();

            // Navigation buttons appear only when some products are out of view. With exactly as
            // many products as slots, all of them are shown and nothing scrolls.
            if (_productDict.Count > _numVisibleItems)
            {
                loadedBuilder.OpenElement(20, "button");
                loadedBuilder.AddAttribute(21, "class", "carousel-control-prev products-carousel__control");
                loadedBuilder.AddAttribute(22, "type", "button");
                loadedBuilder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Previous));
                loadedBuilder.OpenElement(24, "div");
                loadedBuilder.AddAttribute(25, "class", "products-carousel__control--container");
                loadedBuilder.OpenElement(26, "div");
                loadedBuilder.AddAttribute(27, "class", "products-carousel__button products-carousel__button--left products-carousel__control--background d-flex justify-content-center py-1");
                loadedBuilder.OpenComponent<Icon>(28);
                loadedBuilder.AddAttribute(29, "ViewBox", "0 0 16 16");
                loadedBuilder.AddAttribute(30, "Markup", "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M11.354 1.646a.5.5 0 0 1 0 .708L5.707 8l5.647 5.646a.5.5 0 0 1-.708.708l-6-6a.5.5 0 0 1 0-.708l6-6a.5.5 0 0 1 .708 0z\"/>");
                loadedBuilder.CloseComponent();
                loadedBuilder.CloseElement();
                loadedBuilder.CloseElement();
                loadedBuilder.OpenElement(31, "span");
                loadedBuilder.AddAttribute(32, "class", "visually-hidden");
                loadedBuilder.AddContent(33, _localizer["Previous"].Value);
                loadedBuilder.CloseElement();
                loadedBuilder.CloseElement();

                loadedBuilder.OpenElement(34, "button");
                loadedBuilder.AddAttribute(35, "class", "carousel-control-next products-carousel__control");
                loadedBuilder.AddAttribute(36, "type", "button");
                loadedBuilder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Next));
                loadedBuilder.OpenElement(38, "div");
                loadedBuilder.AddAttribute(39, "class", "products-carousel__control--container");
                loadedBuilder.OpenElement(40, "div");
                loadedBuilder.AddAttribute(41, "class", "products-carousel__button products-carousel__button--right products-carousel__control--background d-flex justify-content-center py-1");
                loadedBuilder.OpenComponent<Icon>(42);
                loadedBuilder.AddAttribute(43, "ViewBox", "0 0 16 16");
                loadedBuilder.AddAttribute(44, "Markup", "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M4.646 1.646a.5.5 0 0 1 .708 0l6 6a.5.5 0 0 1 0 .708l-6 6a.5.5 0 0 1-.708-.708L10.293 8 4.646 2.354a.5.5 0 0 1 0-.708z\"/>");
                loadedBuilder.CloseComponent();
                loadedBuilder.CloseElement();
                loadedBuilder.CloseElement();
                loadedBuilder.OpenElement(45, "span");
                loadedBuilder.AddAttribute(46, "class", "visually-hidden");
                loadedBuilder.AddContent(47, _localizer["Next"].Value);
                loadedBuilder.CloseElement();
                loadedBuilder.CloseElement();
            }

            loadedBuilder.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
