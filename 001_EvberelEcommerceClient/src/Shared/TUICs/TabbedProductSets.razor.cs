/*
 * Renders a tabbed product catalogue from a JSON Model string. The JSON is parsed into a
 * TabbedProductSchema, which yields one landing tab and one tab per listed category. Products are
 * narrowed first by the active tab's category, then by the filter chips the user picks, and then
 * cut into pages. Initialisation runs InitalizeAll, then SetModel, then InitializeProducts;
 * OnParametersSetAsync calls SetModel again, and _prevModel turns that into a no-op while Model is
 * unchanged. Filter widgets, filtering and tab switching all share _filterSelectionDict, and a JS
 * module reports tab-strip overflow and performs scrolling.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.TUICs.Helpers;
using TraderX.Core.ContentManagement.Shared.Services.Render;
using TraderX.Core.ContentManagement.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.ContentManagementSchemas;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;

namespace Evberel.Ecommerce.Client.Shared.TUICs;

/// <summary>
/// Produces no markup until _allProducts has items, so an empty or unparsable Model renders nothing
/// at all.
/// </summary>
public class TabbedProductSets : ComponentBase, IAsyncDisposable, ILayoutComponent
{
    /// <summary>
    /// Shape of the Model JSON; a LandingPageCategory of 0 makes FilterCategoryProducts return
    /// every product unsorted instead of one category.
    /// </summary>
    public class TabbedProductSchema
    {
        public int LandingPageCategory { get; set; }
        public List<int> LandingPageFilterAttributes { get; set; } = new List<int>();
        public EProductCategoriesResponse Categories { get; set; } = new EProductCategoriesResponse();
        public List<EProductLiteResponse>? AllProducts { get; set; }
        public List<TabbedCategoryResponse>? CategoryDetails { get; set; }
    }
    /// <summary>
    /// One tab as built by CreateTab, holding its category and the filters shown while it is
    /// active.
    /// </summary>
    internal class CategoryTab
    {
        public int CategoryId { get; set; }
        public string? CategoryName { get; set; }
        public int HeroProductId { get; set; }
        public List<TabFilterInfo> FilterAttributes { get; set; } = new List<TabFilterInfo>();
    }
    /// <summary>
    /// ValueOptions maps each value option Id to its display text, built from the category
    /// attributes in DisplayOrder order.
    /// </summary>
    internal class TabFilterInfo
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public Dictionary<int, string>? ValueOptions { get; set; }
    }
    /// <summary>
    /// SVG path for the previous-tab button icon, drawn by Icon with a 16 by 16 view box;
    /// NextIconMarkup below serves the next-tab button the same way.
    /// </summary>
    private const string PreviousIconMarkup = "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M11.354 1.646a.5.5 0 0 1 0 .708L5.707 8l5.647 5.646a.5.5 0 0 1-.708.708l-6-6a.5.5 0 0 1 0-.708l6-6a.5.5 0 0 1 .708 0z\"/>";
    private const string NextIconMarkup = "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M4.646 1.646a.5.5 0 0 1 .708 0l6 6a.5.5 0 0 1 0 .708l-6 6a.5.5 0 0 1-.708-.708L10.293 8 4.646 2.354a.5.5 0 0 1 0-.708z\"/>";
    private TabbedProductSchema _schema = new TabbedProductSchema();
    private List<CategoryTab> _tabs = new List<CategoryTab>();
    /// <summary>
    /// Assigned only the first time InitializeProducts runs with a non-empty list; later Model
    /// changes keep the original product list.
    /// </summary>
    private List<EProductLiteResponse> _allProducts = new List<EProductLiteResponse>();
    /// <summary>
    /// Current category result after chip filtering; PageChanged slices it into _displayedProducts.
    /// </summary>
    private List<EProductLiteResponse> _filteredProducts = new List<EProductLiteResponse>();
    private List<EProductLiteResponse> _displayedProducts = new List<EProductLiteResponse>();
    private List<TabFilterInfo> _displayedFilters = new List<TabFilterInfo>();
    /// <summary>
    /// Attribute Id to the value option Ids selected for it. RenderFilters indexes it directly, so
    /// every displayed filter needs a key here; CreateTab and SetActive add those keys.
    /// </summary>
    private Dictionary<int, List<int>> _filterSelectionDict = new Dictionary<int, List<int>>();
    [Parameter]
    public string? Model { get; set; }
    [Parameter]
    public bool Preview { get; set; }
    /// <summary>
    /// A unique id per instance, so removeOverflowEventListener in DisposeAsync detaches only this
    /// component's listener.
    /// </summary>
    private string _componentId = "TabbedProductSets" + Guid.NewGuid().ToString();
    /// <summary>
    /// Last Model string processed, compared by SetModel to skip parsing the same JSON twice.
    /// </summary>
    private string? _prevModel;
    [Inject]
    private IBootstrapState _bootstrapState { get; set; } = default!;
    [Inject]
    private IGoogleAnalyticService _googleAnalyticService { get; set; } = default!;
    [Inject]
    private IJSRuntime _jsRuntime { get; set; } = default!;
    [Inject]
    private IStringLocalizer<TabbedProductSets> _localizer { get; set; } = default!;

    /// <summary>
    /// Null means the landing view; SetActive sets and clears it.
    /// </summary>
    private CategoryTab? _activeTab;
    private CategoryTab? _landingPageTab;
    /// <summary>
    /// Zero-based page index used by PageChanged to compute the slice offset.
    /// </summary>
    private int _currentPage;
    private int _defaultPageSize;
    /// <summary>
    /// Set only through OnOverflow from JavaScript; true shows the previous and next scroll
    /// buttons.
    /// </summary>
    private bool _isOverflown;
    private bool _isDisposed;
    private ElementReference? _productsRef = null;
    private ElementReference? _ref;
    private IJSInProcessObjectReference? _handler;
    private DotNetObjectReference<TabbedProductSets>? _dotnetReference;

    /// <summary>
    /// Fixed sequence numbers let Blazor diff the tabs, breadcrumb, filters and product grid as
    /// stable regions across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if(_allProducts == null || _allProducts.Any() == false)
            return;
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "tabbed-products");
        builder.AddAttribute(2, "class", "w-100");
        RenderTabs(builder);
        RenderBreadcrumb(builder);
        RenderFilters(builder);
        RenderProducts(builder);
        builder.CloseElement();
    }

    private void RenderTabs(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "tabs tabs__tabs--even mb-3 product-set__tab-scroll");
        // Scroll buttons appear only after the JS listener has reported that the tab strip
        // overflows.
        if(_isOverflown)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "w-100 position-relative");
            RenderScrollButton(builder, -1, "product-set__control--prev", PreviousIconMarkup, "Previous");
            RenderScrollButton(builder, 1, "product-set__control--next", NextIconMarkup, "Next");
            builder.CloseElement();
        }
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "tabs__tabs overflow-hidden");
        // InitalizeAll can attach the overflow listener only if this capture has already run when
        // the module import completes.
        builder.AddElementReferenceCapture(42, value => _ref = value);
        foreach(var tab in _tabs)
        {
            builder.OpenElement(43, "button");
            // Clicking the tab that is already active goes to the else branch of SetActive, which
            // returns to the landing view.
            builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetActive(tab)));
            builder.AddAttribute(45, "class", "tabs__tab text " + (tab == _activeTab ? "tabs__tab--active" : ""));
            builder.OpenComponent<Text>(46);
            builder.AddAttribute(47, "Typography", Typography.Button);
            builder.AddAttribute(48, "Class", "text-uppercase text-nowrap");
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(content => content.AddContent(50, tab.CategoryName)));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderScrollButton(RenderTreeBuilder builder, int direction, string modifierClass, string iconMarkup, string label)
    {
        builder.OpenElement(20, "button");
        builder.AddAttribute(21, "class", "product-set__control " + modifierClass);
        builder.AddAttribute(22, "type", "button");
        builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ScrollTab(direction)));
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "d-flex justify-content-center py-1");
        builder.OpenComponent<Icon>(26);
        builder.AddAttribute(27, "ViewBox", "0 0 16 16");
        builder.AddAttribute(28, "Markup", iconMarkup);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(29, "span");
        builder.AddAttribute(30, "class", "visually-hidden");
        // The English label doubles as the localisation key for the visually hidden button text.
        builder.AddContent(31, _localizer[label].Value);
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderBreadcrumb(RenderTreeBuilder builder)
    {
        // A local copy, so the ChildContent lambdas below use the tab that was active when this
        // fragment was built.
        var activeTab = _activeTab;
        if(activeTab == null)
        {
            // With no active tab the breadcrumb is replaced by a line break.
            builder.AddMarkupContent(60, "<br>");
            return;
        }
        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "m-3");
        builder.OpenElement(63, "button");
        // When some other tab is active, SetActive makes the landing tab the active one and
        // filters by its CategoryId. A second click finds it already active and clears _activeTab.
        builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetActive(_landingPageTab!)));
        builder.AddAttribute(65, "class", "button p-0");
        builder.OpenComponent<Text>(66);
        builder.AddAttribute(67, "Typography", Typography.Button);
        builder.AddAttribute(68, "DisableMargin", true);
        builder.AddAttribute(69, "Class", "text-uppercase");
        builder.AddAttribute(70, "ChildContent", (RenderFragment)(content => content.AddContent(71, _localizer["Home", activeTab.CategoryName ?? string.Empty].Value)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenComponent<Text>(72);
        builder.AddAttribute(73, "Typography", Typography.Button);
        builder.AddAttribute(74, "DisableMargin", true);
        builder.AddAttribute(75, "Class", "text-uppercase");
        builder.AddAttribute(76, "ChildContent", (RenderFragment)(content => {
            content.AddMarkupContent(77, "<i class=\"bi bi-chevron-compact-right\"></i> ");
            content.AddContent(78, activeTab.CategoryName);
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderFilters(RenderTreeBuilder builder)
    {
        if(_displayedFilters == null || _displayedFilters.Any() == false)
            return;
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "product-set__filter p-4 d-flex flex-column flex-xl-row flex-wrap mb-5 mx-xl-5");
        foreach(var filterAttribute in _displayedFilters)
        {
            // Picks the column width from the filter count. One filter spans the full width,
            // counts divisible by three use thirds, and other counts use halves; for example, 3 or
            // 6 filters get col-xl-4 and 4 filters get col-xl-6.
            var columnClass = _displayedFilters.Count == 1 ? "" : _displayedFilters.Count % 3 == 0 ? "col-xl-4" : "col-xl-6";
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "p-2 col-12 " + columnClass);
            builder.OpenComponent<Text>(104);
            builder.AddAttribute(105, "Typography", Typography.Body1);
            builder.AddAttribute(106, "DisableMargin", true);
            builder.AddAttribute(107, "ChildContent", (RenderFragment)(content => content.AddContent(108, filterAttribute.Name)));
            builder.CloseComponent();
            builder.OpenComponent<ChipMultiSelect>(109);
            builder.AddAttribute(110, "Items", filterAttribute.ValueOptions);
            // FilterProducts reads the chip choices from _filterSelectionDict, which the
            // SelectedItemsChanged callback below keeps up to date.
            builder.AddAttribute(111, "ChipSelected", EventCallback.Factory.Create(this, FilterProducts));
            builder.AddAttribute(112, "PlaceholderText", _localizer["Select {0}", filterAttribute.Name ?? string.Empty].Value);
            // The indexer throws if the filter's Id has no key, which is why the dictionary is
            // seeded for every filter of the shown tab.
            builder.AddAttribute(113, "SelectedItems", _filterSelectionDict[filterAttribute.Id]);
            builder.AddAttribute(114, "SelectedItemsChanged", EventCallback.Factory.Create<List<int>>(this, selected => {
                _filterSelectionDict[filterAttribute.Id] = selected;
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    private void RenderProducts(RenderTreeBuilder builder)
    {
        // Renders no grid when the filters leave nothing, or when the current page slice is empty.
        if(_filteredProducts == null || _filteredProducts.Any() == false || _displayedProducts == null || _displayedProducts.Any() == false)
            return;
        builder.OpenElement(200, "div");
        builder.AddAttribute(201, "class", "container");
        // Target element for the scrollIntoView call made in PageChanged.
        builder.AddElementReferenceCapture(202, value => _productsRef = value);
        builder.OpenElement(203, "div");
        builder.AddAttribute(204, "class", "row pb-5");
        foreach(var product in _displayedProducts)
        {
            builder.OpenElement(205, "div");
            builder.AddAttribute(206, "class", "d-flex col-6 col-lg-4");
            builder.OpenComponent<ProductStamp>(207);
            builder.AddAttribute(208, "OnClickCallback", EventCallback.Factory.Create(this, () => OnProductClicked(product)));
            builder.AddAttribute(209, "Product", product);
            builder.AddAttribute(210, "Category", _activeTab?.CategoryName ?? _landingPageTab?.CategoryName);
            builder.AddAttribute(211, "Class", "d-flex flex-grow-1");
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
        // Pagination appears only when results exceed one page; for example, with page size 10 it
        // starts at 11 products.
        if(_filteredProducts.Count > _defaultPageSize)
        {
            builder.OpenElement(212, "div");
            builder.AddAttribute(213, "class", "d-flex justify-content-center");
            builder.OpenComponent<TabbedProductPagination>(214);
            // Page changes from the pager pass ignoreScroll false, so the grid is scrolled into
            // view.
            builder.AddAttribute(215, "OnPageChanged", EventCallback.Factory.Create<int>(this, page => PageChanged(page, false)));
            builder.AddAttribute(216, "CurrentPage", _currentPage);
            builder.AddAttribute(217, "PageSize", _defaultPageSize);
            builder.AddAttribute(218, "TotalElements", _filteredProducts.Count);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync() {
        await InitalizeAll();
    }

    /// <summary>
    /// The disposed check covers disposal that happens before initialisation starts; the JS module
    /// is loaded only when the runtime is in-process.
    /// </summary>
    private async Task InitalizeAll()
    {
        if(_isDisposed)
            return;
        var bootstrapInfo = _bootstrapState.Bootstrap.GetItem();
        // Falls back to 10 when settings give no page size; a page size of 0 would make every
        // slice empty and hide the grid.
        _defaultPageSize = bootstrapInfo.Settings?.DefaultPageSize ?? 10;
        await SetModel();
        if(_jsRuntime is IJSInProcessRuntime)
        {
            _dotnetReference = DotNetObjectReference.Create(this);
            _handler = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>("import", "./Shared/TUICs/TabbedProductSets.razor.js");
            // Each handle is checked again after the await, because disposal or a missing element
            // capture would leave nothing to attach to.
            if(_handler != null && _isDisposed == false && _ref != null && _dotnetReference != null)
            {
                await _handler.InvokeVoidAsync("addOverflowEventListener", _ref, _componentId, _dotnetReference);
            }
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // An empty Model is ignored, so the previous schema and tabs stay in place.
        if(string.IsNullOrEmpty(Model))
            return;
        await SetModel();
        await base.OnParametersSetAsync();
    }

    private async Task SetModel()
    {
        // Skips work when Model equals the string already handled, whether that came from
        // initialisation or an earlier parameter set.
        if(_prevModel == Model)
            return;
        _prevModel = Model;
        try {
            // A null Model makes Deserialize throw ArgumentNullException, and invalid JSON throws
            // too. Both are caught, so _schema keeps its previous value, while a JSON null literal
            // sets it to null.
            _schema = JsonSerializer.Deserialize<TabbedProductSchema>(Model);
        } catch {
            Console.WriteLine("Could not deserialize schema.");
        }
        // Tabs are built only when both the category details and the product list are present and
        // non-empty.
        if(_schema == null || _schema.CategoryDetails == null || _schema.AllProducts == null || _schema.AllProducts.Any() == false || _schema.CategoryDetails.Any() == false)
            return;
        await InitializeProducts();
    }

    /// <summary>
    /// Builds the landing tab and the category tabs, then shows page 0 of the landing category's
    /// products. _tabs is never cleared, so tabs from earlier models remain.
    /// </summary>
    public async Task InitializeProducts()
    {
        if(_allProducts == null || _allProducts.Any() == false)
        {
            _allProducts = _schema.AllProducts;
        }
        var categoriesInfo = _schema.Categories;
        _landingPageTab = CreateTab(categoriesInfo, 
            new TabbedCategoryResponse { 
                Category = _schema.LandingPageCategory, 
                FilterAttributes = _schema.LandingPageFilterAttributes
            });
        // This becomes null when the landing category is missing from Categories, and
        // RenderFilters then shows no filters.
        _displayedFilters = _landingPageTab?.FilterAttributes;

        foreach(var category in _schema.CategoryDetails)
        {
            var tab = CreateTab(categoriesInfo, category);
            if(tab == null)
                continue;
            // A category listed twice keeps only its first tab.
            if(_tabs.Select(p => p.CategoryId).Contains(tab.CategoryId) == false)
            {
                _tabs.Add(tab);
            }
        }

        _filteredProducts = FilterCategoryProducts(_schema.LandingPageCategory);
        // Uses the default ignoreScroll false. On first load _handler is still null, so no
        // scrolling happens.
        PageChanged();
    }

    /// <summary>
    /// A non-null tab different from the current one becomes active; null, or the tab already
    /// active, returns to the landing view. Either way, selections are rebuilt for the filters now
    /// shown.
    /// </summary>
    private void SetActive(CategoryTab categoryTab) {
        if(categoryTab != null && (_activeTab == null || _activeTab != categoryTab))
        {
            _activeTab = categoryTab;
            _filteredProducts = FilterCategoryProducts(categoryTab.CategoryId);
            _displayedFilters = categoryTab.FilterAttributes;
            // Old selections are dropped, so attribute Ids belonging to other tabs stop affecting
            // FilterProducts.
            _filterSelectionDict = new Dictionary<int, List<int>>();
            if(categoryTab.FilterAttributes != null)
            {
                foreach(var filterAttribute in categoryTab.FilterAttributes)
                {
                    if(_filterSelectionDict.ContainsKey(filterAttribute.Id) == false)
                        _filterSelectionDict.Add(filterAttribute.Id, new List<int>());
                }
            }
        }
        else
        {
            _activeTab = null;
            _filteredProducts = FilterCategoryProducts(_schema.LandingPageCategory);
            _displayedFilters = _landingPageTab?.FilterAttributes ?? new List<TabFilterInfo>();
            _filterSelectionDict = new Dictionary<int, List<int>>();
            if(_landingPageTab?.FilterAttributes != null)
            {
                foreach(var filterAttribute in _landingPageTab.FilterAttributes)
                {
                    if(_filterSelectionDict.ContainsKey(filterAttribute.Id) == false)
                        _filterSelectionDict.Add(filterAttribute.Id, new List<int>());
                }
            }
        }
        
        // Tab switches reset to page 0 without scrolling the product grid into view.
        PageChanged(0, ignoreScroll: true);
    }

    /// <summary>
    /// Sorts a product within a category by its DisplayOrder there, with missing or non-positive
    /// values sorted last. For example, orders 3, 0 and 1 sort as 1, 3, then 0 mapped to
    /// Int32.MaxValue; ties fall back to product Id.
    /// </summary>
    private int CategoryDisplayOrder(EProductLiteResponse product, int categoryId)
    {
        var displayOrder = product.ECategoryProductInfos.FirstOrDefault(category => category.Id == categoryId)?.DisplayOrder;
        return displayOrder > 0 ? (int)displayOrder : Int32.MaxValue;
    }

    /// <summary>
    /// Recomputes the category list, then keeps each product whose attribute entries match the
    /// selections. Products with no attributes always pass. A selected attribute that a product
    /// lacks does not exclude it; for example, with {5: [51]} selected, a product having only
    /// attribute 7 passes, and one having attribute 5 with Id 52 fails.
    /// </summary>
    private void FilterProducts() {
        var categoryId = _activeTab?.CategoryId ?? _landingPageTab.CategoryId;
        var filteredProducts = FilterCategoryProducts(categoryId);
        var newFilteredProducts = new List<EProductLiteResponse>();
        foreach(var product in filteredProducts)
        {
            var productAttributes = product.ProductAttributes.Select(a => a.AttributeId).ToList();
            if(productAttributes.Any() == false)
            {
                newFilteredProducts.Add(product);
                continue;
            }
            // Each attribute Id on the product must either have no selection or share at least one
            // selected Id with the product's entries for that attribute.
            var productMeetsCriteria = productAttributes.Select(attributeId => { 
                if(_filterSelectionDict.ContainsKey(attributeId) == false)
                    return true;
                if(_filterSelectionDict[attributeId].Any() == false)
                    return true;
                var attributes = product.ProductAttributes.Where(a => a.AttributeId == attributeId).Select(a => a.Id).ToList();
                if(attributes.Any() == false)
                    return true;
                return _filterSelectionDict[attributeId].Any(a => attributes.Contains(a));
            }).All(filter => filter);
            if(productMeetsCriteria)
            {
                newFilteredProducts.Add(product);
            }
        }
        // With no chip selected anywhere, the plain category list is used.
        if(_filterSelectionDict.Values.SelectMany(l => l).Any()) 
        {
            _filteredProducts = newFilteredProducts;
        }
        else
        {
            _filteredProducts = FilterCategoryProducts(categoryId);
        }
        PageChanged(0, ignoreScroll: true);
    }

    /// <summary>
    /// Category 0 returns the _allProducts list itself; any other Id returns a new sorted list of
    /// products linked to that category.
    /// </summary>
    private List<EProductLiteResponse> FilterCategoryProducts(int categoryId)
    {
        if(categoryId == 0)
            return _allProducts;
        return _allProducts.Where(p => p.ECategoryProductInfos.Select(c => c.Id).Contains(categoryId))
            .OrderBy(product => CategoryDisplayOrder(product, categoryId))
            .ThenBy(p => p.Id)
            .ToList();
    }

    private void OnProductClicked(EProductLiteResponse product) {
        // Reports the clicked product with the active tab's category Id and name, falling back to
        // the landing tab and then to the schema's landing category.
        _googleAnalyticService.CreateEvent(new Client.Services.GAEventSelectItem(product, _activeTab?.CategoryId.ToString() ?? _landingPageTab?.CategoryId.ToString() ?? _schema?.LandingPageCategory.ToString(), _activeTab?.CategoryName ?? _landingPageTab?.CategoryName, _bootstrapState.Bootstrap.GetItem().ToSettings()));
    }

    /// <summary>
    /// Slices the filtered list for the given page; for example, page 2 with size 10 skips 20 and
    /// takes items 20 to 29. A view_item_list analytics event is sent on every call, initial load
    /// included.
    /// </summary>
    private void PageChanged(int page = 0, bool ignoreScroll = false)
    {
        _currentPage = page;
        _displayedProducts = _filteredProducts.Skip(_currentPage * _defaultPageSize).Take(_defaultPageSize).ToList();
        if(_handler != null && ignoreScroll == false)
        {
            // Scrolling runs only when the JS module is loaded and the caller has not asked to
            // skip it.
            _handler.InvokeVoidAsync("scrollIntoView", _productsRef);
        }
        _googleAnalyticService.CreateEvent(new Client.Services.GAEventViewItemList(_displayedProducts, _activeTab?.CategoryId.ToString() ?? _landingPageTab?.CategoryId.ToString() ?? _schema?.LandingPageCategory.ToString(), _activeTab?.CategoryName ?? _landingPageTab?.CategoryName, _bootstrapState.Bootstrap.GetItem().ToSettings()));
    }

    /// <summary>
    /// Called by the JS overflow listener; StateHasChanged is needed because this call arrives
    /// outside Blazor's own event handling.
    /// </summary>
    [JSInvokable]
    public void OnOverflow(bool overflown)
    {
        _isOverflown = overflown;
        StateHasChanged();
    }

    /// <summary>
    /// direction is -1 for the previous button and 1 for the next button.
    /// </summary>
    private async Task ScrollTab(int direction)
    {
        if(_handler != null)
        {
            await _handler.InvokeVoidAsync("scrollTabs", direction);
        }
    }

    /// <summary>
    /// Returns null when the category Id is absent from categoriesInfo, and skips filter Ids with
    /// no matching attribute. It also ensures _filterSelectionDict has a key for each kept filter.
    /// </summary>
    private CategoryTab? CreateTab(EProductCategoriesResponse categoriesInfo, TabbedCategoryResponse categoryDetails)
    {
        var category = categoriesInfo.Categories.FirstOrDefault(c => c.Id == categoryDetails.Category);
        if(category == null)
        {
            return null;
        }
        var filters = new List<TabFilterInfo>();
        foreach(var filterAttribute in categoryDetails.FilterAttributes)
        {
            var filterDetails = categoriesInfo.Attributes.FirstOrDefault(a => a.Id == filterAttribute);
            if(filterDetails == null)
                continue;
            if(_filterSelectionDict.ContainsKey(filterAttribute) == false)
                _filterSelectionDict.Add(filterAttribute, new List<int>());
            filters.Add(new TabFilterInfo {
                Id = filterAttribute,
                Name = filterDetails.Name,
                ValueOptions = filterDetails.ValueOptions.OrderBy(a => a.DisplayOrder).ToDictionary(key => key.Id, value => value.Value)
            });
        }
        return new CategoryTab {
                CategoryName = category.Name,
                CategoryId = category.Id,
                FilterAttributes = filters
            };
    }

    /// <summary>
    /// Exposes no configurable properties to the layout system.
    /// </summary>
    public async Task<List<ComponentProperty>> GetProperties() {
        return new List<ComponentProperty>();
    }
    public Type Self => GetType();
    public string Name => $"Tabbed Products";
    /// <summary>
    /// Names the nested TabbedProductSchema class that the Model JSON must match.
    /// </summary>
    public string Schema => "TabbedProductSchema";

    /// <summary>
    /// Setting _isDisposed first stops a pending InitalizeAll from attaching a listener. The
    /// listener is removed before the module is disposed, and the .NET reference is released last.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _isDisposed = true;
        if(_handler != null)
        {
            await _handler.InvokeVoidAsync("removeOverflowEventListener", _componentId);
            await _handler.DisposeAsync();
        }
        _dotnetReference?.Dispose();
    }
}
