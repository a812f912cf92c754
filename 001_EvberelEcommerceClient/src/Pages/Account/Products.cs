/*
 * Renders the signed-in guest's products as a filterable, paged table, with the URL query string
 * (page and filter) deciding what is shown. A status view component drives loading: its Load
 * callback runs SearchGuestProducts, which first copies page and filter from the query into the
 * shared GuestProductsState and then asks the account product API for one page of ten items
 * filtered by status. Changing the filter select does not search directly but rewrites the query
 * string. In client render mode a LocationChanged subscription then asks the status view to
 * reload. Rows expand one at a time to show reservations, and Dispose removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Pages.Account.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.State.Models;
using TraderX.Core.SearchReaderPattern;
using TraderX.Core.SearchReaderPattern.Models;
using TraderX.Core.Shared.Client.RenderMode;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Shared.Components.EvberelTable;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Enums;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.Client.Pages.Account;

[Authorize]
[Layout(typeof(AccountLayout))]
[Route("/account/overview/products")]
public class Products : ComponentBase, IDisposable
{
    /// <summary>
    /// Page size shared by the request's Skip/Take and the Pagination component, so both sides
    /// agree on page boundaries; page index 2 becomes Skip 20, Take 10.
    /// </summary>
    const int _defaultPageSize = 10;
    /// <summary>
    /// Aggregation filter key under which the selected GuestProductFilter name is sent to the
    /// search API.
    /// </summary>
    private const string _filterStatus = "Status";
    /// <summary>
    /// Inline SVG path markup handed to IconButton as the reschedule icon on rows that have
    /// reservations.
    /// </summary>
    private const string _rescheduleIconMarkup = "  <path fill=\"currentColor\" d=\"M19 3h-1V1h-2v2H8V1H6v2H5a2 2 0 0 0-2 2v14a2 2 0 0 0 2 2h5v-2H5V8h14v1h2V5a2 2 0 0 0-2-2Zm2.7 10.35-1 1-2.05-2 1-1c.2-.21.54-.22.77 0l1.28 1.28c.19.2.19.52 0 .72ZM12 18.94l6.07-6.06 2.05 2L14.06 21H12v-2.06Z\"/>";
    /// <summary>
    /// Latest search result, kept in sync with the status view through its Value/ValueChanged pair
    /// and read by the table and pagination fragments.
    /// </summary>
    SearchResult<GuestProductInfo> _guestProducts;
    /// <summary>
    /// Captured from the rendered status view and used to trigger reloads from the retry button and
    /// from location changes, so it is only set after the first render.
    /// </summary>
    AccountActivityStatusView<SearchResult<GuestProductInfo>> _statusView;
    /// <summary>
    /// Current zero-based page and filter. It is loaded from _evberelState in client mode,
    /// otherwise created on demand by LoadParameters, and written back to the shared state on every
    /// search.
    /// </summary>
    private GuestProductsState _productsState;
    /// <summary>
    /// Kept so Dispose can remove the same delegate instance that was added; a fresh lambda would
    /// not match and the subscription would stay.
    /// </summary>
    private EventHandler<Microsoft.AspNetCore.Components.Routing.LocationChangedEventArgs> _handleLocationChangedEventHandler;

    [Inject]
    NavigationManager _navigationManager { get; set; }

    [Inject]
    IRenderMode _renderingMode { get; set; }

    [Inject]
    IAccountProductApi AccountProductApi { get; set; }

    [Inject]
    IEvberelState _evberelState { get; set; }

    [Inject]
    IStringLocalizer<Products> _localizer { get; set; }

    /// <summary>
    /// Builds the page by hand: title, a header row with the filter select, and a status view that
    /// picks the loading, failure, empty or table fragment according to the search outcome.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EvberelTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, _pageTitle)));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "bg-white panel py-4");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container-md");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex flex-column flex-md-row justify-content-md-between gap-2 mb-2");
        builder.AddContent(8, TextFragment(_pageTitle, Typography.H3));
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex align-items-center gap-2");
        builder.AddContent(11, TextFragment(_localizer["Show"], Typography.Label, disableMargin: false, cssClass: "d-none d-sm-inline mb-1"));
        builder.OpenElement(12, "select");
        builder.AddAttribute(13, "class", "form-select");
        // Selecting an option does not search directly; HandleFilterChange turns it into a URL
        // change.
        builder.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleFilterChange));
        builder.AddAttribute(15, "aria-label", _localizer["Show"]);
        foreach (var filter in _guestProductFilters)
        {
            builder.OpenElement(16, "option");
            builder.AddAttribute(17, "value", filter.Key);
            // Marks the option for the active filter as selected; while _productsState is null no
            // option is marked.
            builder.AddAttribute(18, "selected", filter.Key == _productsState?.CurrentFilter);
            builder.AddContent(19, _localizer[filter.Value]);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<AccountActivityStatusView<SearchResult<GuestProductInfo>>>(20);
        // The cancellation token passed by the status view is ignored; each load re-reads the
        // query string through SearchGuestProducts.
        builder.AddAttribute(21, "Load", new Func<CancellationToken, Task<SearchResult<GuestProductInfo>>>(_ => SearchGuestProducts()));
        // A null result, null Content or zero items all count as no content, so the no-content
        // warning shows instead of an empty table.
        builder.AddAttribute(22, "HasContent", new Func<SearchResult<GuestProductInfo>, bool>(data => data?.Content?.Any() ?? false));
        builder.AddAttribute(23, "Value", _guestProducts);
        // Writes the loaded result back into _guestProducts so the content fragment and pagination
        // render from it.
        builder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<SearchResult<GuestProductInfo>>(this, value => { _guestProducts = value; }));
        builder.AddAttribute(25, "Loading", (RenderFragment)(loading =>
        {
            loading.OpenComponent<Loader>(0);
            loading.AddAttribute(1, "Message", _localizer["We're loading your products."]);
            loading.CloseComponent();
        }));
        builder.AddAttribute(26, "FailedToLoad", (RenderFragment)(failed =>
        {
            failed.OpenComponent<TaskFailedWarning>(0);
            failed.AddAttribute(1, "Message", _localizer["We are unable to display your products at this time."]);
            // Retry goes through the captured status view so it reuses the same Load path and
            // loading/failed transitions.
            failed.AddAttribute(2, "OnRetry", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await _statusView.Refresh()));
            failed.CloseComponent();
        }));
        builder.AddAttribute(27, "LoadedWithNoContent", (RenderFragment)(empty =>
        {
            empty.OpenComponent<NoContentWarning>(0);
            empty.AddAttribute(1, "Message", _localizer["There are no products to display, please change your filter or head to the store to purchase products."]);
            empty.CloseComponent();
        }));
        builder.AddAttribute(28, "LoadedWithContent", (RenderFragment)(content =>
        {
            content.OpenComponent<EvberelTable<GuestProductInfo>>(0);
            content.AddAttribute(1, "Items", _guestProducts.Content);
            // Expansion is keyed by product Reference, so at most one row is expanded at a time.
            content.AddAttribute(2, "IsRowExpanded", new Func<GuestProductInfo, bool>(r => r.Reference == _expandedProductReference));
            content.AddAttribute(3, "DesktopContent", (RenderFragment)RenderColumns);
            content.AddAttribute(4, "MobileTemplate", (RenderFragment<GuestProductInfo>)NarrowRow);
            content.AddAttribute(5, "ExpandContent", (RenderFragment<GuestProductInfo>)ExpandedRow);
            content.CloseComponent();

            content.OpenComponent<Pagination>(6);
            content.AddAttribute(7, "PageSize", _defaultPageSize);
            // Falls back to 0 total elements when no result is present.
            content.AddAttribute(8, "TotalElements", _guestProducts?.TotalElements ?? 0);
            content.CloseComponent();
        }));
        // Capture happens during rendering, so _statusView stays null until the component first
        // renders.
        builder.AddComponentReferenceCapture(29, component => _statusView = (AccountActivityStatusView<SearchResult<GuestProductInfo>>)component);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Prepares the handler and filter labels. In client mode it also loads stored state and starts
    /// listening for URL changes; in other render modes no subscription is made, so query changes
    /// do not trigger a reload there.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _handleLocationChangedEventHandler = async (sender, e) => await HandleLocationChanged(sender, e);
        // Maps each filter to the label shown for its option in the select.
        _guestProductFilters = new Dictionary<GuestProductFilter, string>
        {
            [GuestProductFilter.Active] = _localizer["Available products"],
            [GuestProductFilter.InactiveExpired] = _localizer["Unavailable products"],
            [GuestProductFilter.PartiallyPaid] = _localizer["Partially paid products"],
            [GuestProductFilter.Transferred] = _localizer["Transferred products"]
        };

        if (_renderingMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
        {
            // Restores the previously stored page and filter from the shared app state.
            _productsState = await new GuaranteedValueState<GuestProductsState>().Load(_evberelState.GuestProducts);
            _navigationManager.LocationChanged += _handleLocationChangedEventHandler;
        }
        
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Fetches one page of products. It refreshes state from the URL, then sends Skip = CurrentPage
    /// * 10 and Take = 10 with no text search or sort and one applied Status filter. For
    /// ?page=3&amp;filter=Transferred the request skips 20 items and filters on "Transferred".
    /// </summary>
    private async Task<SearchResult<GuestProductInfo>> SearchGuestProducts()
    {
        // Must come before the request is built, because this copies the query string into
        // _productsState and makes sure it is non-null.
        LoadParameters();
        return await AccountProductApi.SearchGuestProducts(new SearchReaderRequest()
        {
            Skip = _productsState?.CurrentPage * _defaultPageSize,
            Take = _defaultPageSize,
            SearchPattern = String.Empty,
            SortBy = "",
            AppliedSearchAggregationFilters = new[]
            {
                new AppliedSearchAggregationFilter()
                {
                    Key = _filterStatus,
                    Items = new[]
                    {
                        new SearchFilterItem
                        {
                            // With no loaded state the request falls back to the Active filter,
                            // which is also the first option in the select.
                            Name = _productsState?.CurrentFilter.ToString() ?? GuestProductFilter.Active.ToString(),
                            Applied = true
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Toggles expansion: clicking the expanded product collapses it to null, and clicking any
    /// other product moves expansion to it.
    /// </summary>
    private void SetExpanded(GuestProductInfo context)
    {
        _expandedProductReference = _expandedProductReference != context.Reference ? 
            context.Reference : null;
    }

    /// <summary>
    /// Returns cell classes. A cell with a value takes half width on narrow screens; a cell without
    /// one is hidden below the md breakpoint and shown as a table cell from md upward.
    /// </summary>
    private string HideTableCellOnNarrowViewWhenNoValue(bool hasValue, string additionalClasses)
    {
        return hasValue
            ? $"responsive-table__cell responsive-table__cell--narrow-w-50 {additionalClasses}"
            : $"responsive-table__cell {additionalClasses} d-none d-md-table-cell";
    }

    private async Task HandleLocationChanged(object sender, Microsoft.AspNetCore.Components.Routing.LocationChangedEventArgs e)
    {
        //This component is used by the client and server app.
        //The client app reuses the same instance on page change, so it will not reload
        //when the location (query params) are changed unless we do it ourselves.
        //This is done here as the same instance of the component in the client app is being re-used for page navigation
        if (_renderingMode.RenderMode != TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
            return;

        // Reloads through the status view, whose Load calls SearchGuestProducts and so re-reads
        // page and filter from the new URL.
        await _statusView.Refresh();
    }

    /// <summary>
    /// Reads one-based "page" and "filter" from the current URL into _productsState and publishes
    /// it to _evberelState.GuestProducts. Missing or unparseable values leave the earlier state
    /// untouched, so a previous page or filter persists when the query omits it.
    /// </summary>
    private void LoadParameters()
    {
        var uri = new Uri(_navigationManager.Uri);
        var queryParameters = QueryHelpers.ParseQuery(uri.Query);
        // The first search can run before GuestProducts is loaded; it then starts from a new state.
        _productsState ??= new GuestProductsState();
        if (queryParameters.TryGetValue("page", out var page) && int.TryParse(page, out var pageNumber))
        {
            // Converts to zero-based and clamps: page=1 gives 0, page=3 gives 2, and page=0 or a
            // negative number gives 0.
            _productsState.CurrentPage = Math.Max(0, pageNumber - 1);
        }

        // Filter names match case-insensitively, so filter=active and filter=Active both select
        // Active.
        if (queryParameters.TryGetValue("filter", out var filterValue) &&
            Enum.TryParse<GuestProductFilter>((string)filterValue, true, out var filter))
        {
            _productsState.CurrentFilter = filter;
        }

        // Stores the state after each parse so the shared state reflects the page and filter last
        // searched.
        _evberelState.GuestProducts.SetItem(_productsState);
    }

    /// <summary>
    /// If the option value cannot be parsed, newFilter holds the enum's default value and that is
    /// what gets requested. A filter change always targets the first page (index 0).
    /// </summary>
    void HandleFilterChange(ChangeEventArgs e)
    {
        _ = Enum.TryParse<GuestProductFilter>(e.Value?.ToString(), true, out var newFilter);
        Refresh(0, newFilter);
    }

    /// <summary>
    /// Turns a requested page or filter into a navigation rather than a search. Only values that
    /// differ from the current state are written to the query, with the page made one-based again
    /// (index 0 becomes page=1); other query parameters keep their values. It dereferences
    /// _productsState, so that must already be set.
    /// </summary>
    private void Refresh(int? selectedPage, GuestProductFilter? selectedFilter)
    {
        var queryParams = new Dictionary<string, object>();

        if (selectedPage != null && selectedPage != _productsState.CurrentPage)
        {
            queryParams.Add("page", selectedPage.Value + 1);
        }

        if (selectedFilter != null && selectedFilter != _productsState.CurrentFilter)
        {
            queryParams.Add("filter", selectedFilter.ToString());
        }

        // Navigates without forcing a reload or replacing the history entry; in client mode the
        // resulting LocationChanged event triggers the reload.
        _navigationManager.NavigateTo(_navigationManager.GetUriWithQueryParameters(queryParams), false, false);
    }

    /// <summary>
    /// Declares the eight desktop columns in order, each under its own region sequence so the inner
    /// sequence numbers in AddColumn can repeat.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        // The name cell adds an info icon after the name when the product has an online
        // description.
        AddColumn(builder, 0, _localizer["Product Name"], p => p.Name, product => cell =>
        {
            cell.OpenComponent<Text>(0);
            cell.AddAttribute(1, "DisableMargin", true);
            cell.AddAttribute(2, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(0, product.Name);
                if (!string.IsNullOrEmpty(product.OnlineDescription))
                    text.AddMarkupContent(1, "<i class=\"bi bi-info-circle-fill\"></i>");
            }));
            cell.CloseComponent();
        });

        AddColumn(builder, 1, _localizer["Purchase Date"], p => p.Purchased,
            product => TextFragment(DateExtensions.ToShortDateString(product.Purchased)));

        // Scan cells stay empty when the nullable counts are missing. Scan Days needs both used
        // and available values; for example, 3 and 10 give "3 of 10".
        AddColumn(builder, 2, _localizer["Total Scans"], p => p.TotalScans, product => cell =>
        {
            if (product.TotalScans.HasValue)
                cell.AddContent(0, TextFragment(product.TotalScans.ToString()));
        });

        AddColumn(builder, 3, _localizer["Scan Days"], p => p.UsedScanDays, product => cell =>
        {
            if (product.UsedScanDays.HasValue && product.AvailableScanDays.HasValue)
                cell.AddContent(0, TextFragment(string.Format(_localizer["{0} of {1}"], product.UsedScanDays, product.AvailableScanDays)));
        });

        // Columns from Status onward pass no property expression, so AddColumn leaves out the For
        // attribute for them.
        AddColumn(builder, 4, _localizer["Status"], null,
            product => TextFragment(product.StatusDescription));

        AddColumn(builder, 5, _localizer["Start Date"], null, product => cell =>
        {
            if (product.StartDate.HasValue)
                cell.AddContent(0, TextFragment(DateExtensions.ToShortDateString(product.StartDate.Value)));
        });

        AddColumn(builder, 6, _localizer["Expiry"], null, product => cell =>
        {
            if (product.ExpiryDate.HasValue)
                cell.AddContent(0, TextFragment(DateExtensions.ToShortDateString(product.ExpiryDate.Value)));
        });

        AddColumn(builder, 7, _localizer["Actions"], null, product => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "d-flex justify-content-start");
            cell.OpenElement(2, "div");
            cell.AddAttribute(3, "class", "d-flex flex-column align-items-center gap-1");
            cell.AddContent(4, PaymentInfo(product));
            // Only products with reservations get the reschedule button, which toggles that
            // product's expanded reservations row.
            if (product.Reservations.Any())
            {
                cell.OpenElement(5, "div");
                cell.AddAttribute(6, "class", "p-2 evberel-bg--primary evberel-text--secondary-contrast reschedule-button ");
                cell.AddAttribute(7, "title", _localizer["Change"]);
                cell.OpenComponent<IconButton>(8);
                cell.AddAttribute(9, "Size", 24);
                cell.AddAttribute(10, "IconClass", "");
                cell.AddAttribute(11, "Markup", _rescheduleIconMarkup);
                cell.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetExpanded(product)));
                cell.CloseComponent();
                cell.CloseElement();
            }
            cell.CloseElement();
            cell.CloseElement();
        });
    }

    /// <summary>
    /// Wraps each column in a region keyed by the caller's sequence, which scopes the fixed numbers
    /// 0 to 3 used inside so repeated calls do not collide when the render tree is diffed.
    /// </summary>
    private void AddColumn(RenderTreeBuilder builder, int sequence, string header,
        Expression<Func<GuestProductInfo, object>> forProperty, RenderFragment<GuestProductInfo> cellTemplate)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EvberelTableColumn<GuestProductInfo>>(0);
        // For is attached only when an expression is given.
        if (forProperty != null)
            builder.AddAttribute(1, "For", forProperty);
        builder.AddAttribute(2, "HeaderContent", TextFragment(header));
        builder.AddAttribute(3, "CellTemplate", cellTemplate);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Mobile card for one product. It shows the name with an optional info badge and adds a
    /// caption line only for each value that is present. Payment info follows, with a Reservations
    /// button that toggles the expanded row.
    /// </summary>
    private RenderFragment NarrowRow(GuestProductInfo context) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-1 p-sm-0");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex justify-content-between align-items-center mb-1");
        builder.AddContent(4, TextFragment(context.Name, Typography.H5));
        if (!string.IsNullOrWhiteSpace(context.OnlineDescription))
            builder.AddMarkupContent(5, "<div class=\"badge bg-light evberel-text--primary\"><i class=\"bi bi-info-circle-fill\"></i></div>");
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex flex-column gap-1 mb-2");
        builder.AddContent(8, TextFragment(_localizer["Purchased: {0}", DateExtensions.ToShortDateString(context.Purchased)], Typography.Caption));
        if (context.StartDate.HasValue)
            builder.AddContent(9, TextFragment(_localizer["Start Date: {0}", DateExtensions.ToShortDateString(context.StartDate.Value)], Typography.Caption));
        if (context.ExpiryDate.HasValue)
            builder.AddContent(10, TextFragment(_localizer["Expiry Date: {0}", DateExtensions.ToShortDateString(context.ExpiryDate.Value)], Typography.Caption));
        if (context.TotalScans.HasValue)
            builder.AddContent(11, TextFragment(_localizer["Total Scans: {0}", context.TotalScans.Value], Typography.Caption));
        // Nests the localized "{0} of {1}" text inside the "Scan Days: {0}" caption.
        if (context.UsedScanDays.HasValue && context.AvailableScanDays.HasValue)
            builder.AddContent(12, TextFragment(_localizer["Scan Days: {0}", string.Format(_localizer["{0} of {1}"], context.UsedScanDays, context.AvailableScanDays)], Typography.Caption));
        builder.AddContent(13, TextFragment($"{_localizer["Status: "]} {context.StatusDescription}", Typography.Caption, disableMargin: false));
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "d-flex flex-column gap-1");
        builder.AddContent(16, PaymentInfo(context));
        if (context.Reservations.Any())
        {
            builder.OpenComponent<Button>(17);
            builder.AddAttribute(18, "Variant", Variant.Primary);
            builder.AddAttribute(19, "Size", ButtonSize.Small);
            builder.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetExpanded(context)));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(0, _localizer["Reservations"])));
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    };

    /// <summary>
    /// Expansion content built for every row; the AnimatedExpander is open only for the product
    /// matching _expandedProductReference and lists its reservations.
    /// </summary>
    private RenderFragment ExpandedRow(GuestProductInfo context) => builder =>
    {
        builder.OpenComponent<AnimatedExpander>(0);
        builder.AddAttribute(1, "Open", context.Reference == _expandedProductReference);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(expander =>
        {
            expander.OpenElement(0, "div");
            expander.AddAttribute(1, "class", "d-flex flex-column flex-grow-1 py-4");
            expander.AddContent(2, TextFragment(_localizer["Reservations for {0}", context.Name], Typography.H5, disableMargin: false));
            expander.OpenComponent<ProductReservationsList>(3);
            expander.AddAttribute(4, "GuestProduct", context);
            expander.CloseComponent();
            expander.CloseElement();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Renders nothing unless the product is Active and partially paid. The payee then gets an
    /// Installments link to the payment plans page, while any other holder sees who purchased it.
    /// </summary>
    private RenderFragment PaymentInfo(GuestProductInfo product) => builder =>
    {
        if (product.Status != GuestProductStatus.Active || !product.IsPartiallyPaid)
            return;

        if (product.IsPayee)
        {
            builder.OpenComponent<Button>(0);
            builder.AddAttribute(1, "Variant", Variant.Primary);
            builder.AddAttribute(2, "Size", ButtonSize.Small);
            builder.AddAttribute(3, "Href", "/account/payments/paymentplans");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, _localizer["Installments"])));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "text-muted");
            builder.AddContent(7, TextFragment(_localizer["Purchased By {0}", product.PayeeName], Typography.Caption));
            builder.CloseElement();
        }
    };

    /// <summary>
    /// Wraps text in the Text component with margin disabled by default. Typography and class
    /// attributes are only emitted when supplied, so Text keeps its own defaults otherwise;
    /// skipping sequence numbers conditionally is allowed.
    /// </summary>
    private RenderFragment TextFragment(string text, Typography? typography = null, bool disableMargin = true, string cssClass = null) => builder =>
    {
        builder.OpenComponent<Text>(0);
        if (disableMargin)
            builder.AddAttribute(1, "DisableMargin", true);
        if (typography.HasValue)
            builder.AddAttribute(2, "Typography", typography.Value);
        if (cssClass != null)
            builder.AddAttribute(3, "Class", cssClass);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Reference of the one expanded product; null means every row is collapsed.
    /// </summary>
    Guid? _expandedProductReference = null;
    /// <summary>
    /// Filled in OnInitializedAsync; keys are the option values of the filter select.
    /// </summary>
    private Dictionary<GuestProductFilter, string> _guestProductFilters;
    /// <summary>
    /// Looked up through the localizer on each access rather than stored.
    /// </summary>
    LocalizedString _pageTitle => _localizer["Products"];

    /// <summary>
    /// Removes the LocationChanged subscription. In non-client mode none was added, and removing an
    /// absent handler does nothing.
    /// </summary>
    public void Dispose()
    {
        _navigationManager.LocationChanged -= _handleLocationChangedEventHandler;
    }
}
