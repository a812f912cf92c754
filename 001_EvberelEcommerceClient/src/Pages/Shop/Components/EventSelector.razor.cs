/*
 * Lets a shopper pick reservable events for a product, or for each reservable component of a
 * bundle, once every attribute filter has at least one value selected. Filter changes, week
 * navigation, accordion expansion and cart additions all lead to SearchEvents, which asks
 * SearchEventsFunc for a seven-day window and stores the results per product in _results. The
 * render tree reads _results, OpenAccordions and the EventSelections parameter to build one
 * accordion per reservable product, each holding a date picker and event cards. Choosing an event
 * raises OnEventSelected and opens the next product. Dates of later products are kept one day
 * apart from the first until the user moves them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components
{
    /// <summary>
    /// Renders its markup by hand in BuildRenderTree, so every sequence number there is a fixed
    /// literal tied to its source position; the diffing in Blazor matches elements by these
    /// numbers, and loops reuse the same numbers on each pass.
    /// </summary>
    [Layout(typeof(CheckoutLayout))]
    public class EventSelector : ComponentBase, IAsyncDisposable, IDisposable
    {
        /// <summary>
        /// Added as a bare attribute on each element this component opens, so its scoped stylesheet
        /// rules match that markup.
        /// </summary>
        private const string CssScope = "b-ds81i64bc7";

        private const string InfoIconMarkup = "<path d=\"M1 12C1 5.925 5.925 1 12 1s11 4.925 11 11-4.925 11-11 11S1 18.075 1 12Zm1.76 0c0 5.101 4.139 9.24 9.24 9.24s9.24-4.14 9.24-9.24S17.1 2.76 12 2.76 2.76 6.9 2.76 12Z\" fill=\"currentColor\"/> <path d=\"M10.815 7.656a1.185 1.185 0 1 0 2.37 0 1.185 1.185 0 0 0-2.37 0Zm1.777 2.764h-1.184a.198.198 0 0 0-.198.198v6.713c0 .109.089.198.198.198h1.184a.198.198 0 0 0 .198-.198v-6.713a.198.198 0 0 0-.198-.198Z\" fill=\"currentColor\"/>";

        /// <summary>
        /// Start of the last requested search window; StartSearch reuses it so cart refreshes and
        /// filter changes stay on the week the user is viewing.
        /// </summary>
        private DateTime? _lastSearchDate;
        /// <summary>
        /// JS module used for scrolling; it stays null when the runtime does not support in-process
        /// calls, and every use checks for that.
        /// </summary>
        private IJSInProcessObjectReference _script;
        private bool _shouldGoToNext;
        /// <summary>
        /// Starts at 0, so the first parameter set initialises state for any nonzero CoreProductId,
        /// and a later change of product resets it.
        /// </summary>
        private int _prevCoreId;
        /// <summary>
        /// Set when filters change before any date was moved by the user; it lets SearchEvents jump
        /// to the first reservable event, and SearchEvents clears it.
        /// </summary>
        private bool _eventFiltersChanged;
        private bool _allowInProgressEventBooking;
        /// <summary>
        /// Deferred query, not a list: pairs each reservable component with its position in
        /// DisplayOrder, and is re-evaluated against ComponentProducts each time it is enumerated.
        /// </summary>
        private IEnumerable<(int CoreProductId, int Index)> _reservableProductIds;
        /// <summary>
        /// Collapses bursts of filter clicks into one search; created in OnInitializedAsync, so
        /// calls before then are skipped through the null check.
        /// </summary>
        private DebouncerCallback<bool> _searchDebouncer;

        [Parameter]
        public bool ExpandCards { get; set; } = true;

        [Parameter]
        public bool ComponentProductMode { get; set; }

        [Parameter]
        public string ProductName { get; set; }

        [Parameter]
        public int CoreProductId { get; set; }

        [Parameter]
        public List<AttributeSelection> AttributeSelections { get; set; }

        [Parameter]
        public EventCallback<(EventSelection selectedEvent, List<AttributeSelection> selectedAttributes)> OnEventSelected { get; set; }

        [Parameter]
        public Dictionary<int, EventSelection> EventSelections { get; set; }

        [Parameter]
        public Func<EProductEventRequest, Task<List<EProductEventResponse>>> SearchEventsFunc { get; set; }

        [Parameter]
        public List<EProductComponentResponse> ComponentProducts { get; set; } = new List<EProductComponentResponse>();
        /// <summary>
        /// Keeps the order of ComponentProducts as passed in, unlike _componentProducts, which
        /// sorts by DisplayOrder.
        /// </summary>
        private IEnumerable<EProductComponentResponse> _reservableComponentProducts => ComponentProducts.Where(x => x.AllowReservation);

        [Parameter]
        public bool IsLoading { get; set; }

        [Parameter]
        public DateTime? DefaultDate { get; set; }

        /// <summary>
        /// False while AttributeSelections is null; an empty list counts as fully populated,
        /// because TrueForAll returns true for no items.
        /// </summary>
        private bool _allFiltersPopulated => AttributeSelections?.TrueForAll(x => x.SelectedValues.Count > 0) ?? false;
        /// <summary>
        /// Stays false after a product change until the first search completes, so the accordions
        /// never render over empty results.
        /// </summary>
        private bool _showCalendarComponent { get; set; }
        private string _headerClass => ExpandCards ? "evberel-bg--primary evberel-text--primary-contrast" : "";

        /// <summary>
        /// Not read or written by any method of this class.
        /// </summary>
        private Dictionary<string, List<EProductEventResponse>> _componentProductEvents = new Dictionary<string, List<EProductEventResponse>>();
        /// <summary>
        /// Core product ids of expanded accordions; the render tree binds each accordion's Expanded
        /// state to membership in this list, and StartSearch refreshes each id in it.
        /// </summary>
        private List<int> OpenAccordions { get; set; } = new List<int>();
        /// <summary>
        /// One search state per component plus one for CoreProductId itself; lookups use First, so
        /// a missing id throws.
        /// </summary>
        private List<ProductComponentResult> _results = new List<ProductComponentResult>();
        /// <summary>
        /// Products whose accordion the user has opened; SearchEvents scrolls only to products not
        /// yet in this list.
        /// </summary>
        private List<int> _alreadyOpened = new List<int>();
        private bool _shouldDisplayFullyBookedEvents { get; set; }
        private string _noEventsMessaging { get; set; }

        [Inject]
        private BasketService _basketService { get; set; }

        [Inject]
        private BootstrapService _bootstrapService { get; set; }

        [Inject]
        private IEProductApi _eproductApi { get; set; }

        [Inject]
        private ITieredPricingApi _tieredPricingApi { get; set; }

        [Inject]
        private IEvberelModalService _modalService { get; set; }

        [Inject]
        private IJSRuntime _jsRuntime { get; set; }

        [Inject]
        private IEvberelBannerService _bannerService { get; set; }

        [Inject]
        private IStringLocalizer<EventSelector> _localizer { get; set; }

        /// <summary>
        /// Latch that allows the first reservable product's date to move the others; it becomes
        /// false for good once the user picks a date or event on any other product.
        /// </summary>
        private bool _setSelectedDate = true;

        /// <summary>
        /// Builds a new sorted list on every access, so callers get a snapshot ordered by
        /// DisplayOrder.
        /// </summary>
        private List<EProductComponentResponse> _componentProducts => ComponentProducts.OrderBy(c => c.DisplayOrder).ToList();

        /// <summary>
        /// Shows one of three states: a prompt while any filter is empty, a calendar skeleton while
        /// the first search runs, or the accordions once _showCalendarComponent is set. When
        /// filters are complete but no search is running and the calendar is not yet shown, nothing
        /// below the filters renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (AttributeSelections != null && AttributeSelections.Any())
            {
                // One heading and one multi-select dropdown per attribute; selection state lives
                // in the AttributeSelection objects themselves, which the handlers mutate
                // directly.
                foreach (AttributeSelection attributeSelection in AttributeSelections)
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, CssScope);
                    builder.OpenComponent<Text>(2);
                    builder.AddAttribute(3, "DisableMargin", true);
                    builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
                        content.AddContent(5, _localizer["Select {0}", attributeSelection.Attribute.Name].Value)));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenComponent<Dropcordion<int>>(7);
                    builder.AddAttribute(8, "Options", (object)attributeSelection.Attribute.ValueOptions
                        .OrderBy(x => x.DisplayOrder)
                        .Select(x => (x.Value, x.Id))
                        .ToList());
                    builder.AddAttribute(9, "OnOptionSelected", EventCallback.Factory.Create<(string, int)>(this, o => HandleAttributeSelected(attributeSelection, o.Item2)));
                    builder.AddAttribute(10, "OnOptionRemoved", EventCallback.Factory.Create<(string, int)>(this, o => HandleAttributeDeselected(attributeSelection, o.Item2)));
                    builder.AddAttribute(11, "IsOptionSelected", (Func<(string, int), bool>)(o => attributeSelection.SelectedValues.Contains(o.Item2)));
                    // Adds a button beside each option that has help text; click propagation is
                    // stopped so opening the modal does not also toggle the option.
                    builder.AddAttribute(12, "OptionExtraTemplate", (RenderFragment<(string, int)>)(option => extra =>
                    {
                        if (ShowInfoModalButton(option))
                        {
                            extra.OpenElement(13, "div");
                            extra.AddAttribute(14, "class", "evberel-text--primary");
                            extra.AddEventStopPropagationAttribute(15, "onclick", true);
                            extra.AddAttribute(16, CssScope);
                            extra.OpenComponent<IconButton>(17);
                            extra.AddAttribute(18, "Markup", InfoIconMarkup);
                            extra.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenInfoModal(option)));
                            extra.CloseComponent();
                            extra.CloseElement();
                        }
                    }));
                    builder.CloseComponent();
                }
            }

            if (_allFiltersPopulated)
            {
                if (_showCalendarComponent)
                {
                    builder.OpenElement(20, "div");
                    builder.AddAttribute(21, "class", "event-selector");
                    builder.AddAttribute(22, CssScope);
                    // Bundle mode: when any component allows reservation, each reservable
                    // component gets its own accordion instead of one accordion for the main
                    // product.
                    if (_reservableComponentProducts.Any())
                    {
                        builder.OpenElement(23, "div");
                        builder.AddAttribute(24, CssScope);
                        builder.OpenComponent<Text>(25);
                        builder.AddAttribute(26, "DisableMargin", true);
                        builder.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
                            content.AddContent(28, _localizer["Select Reservations"].Value)));
                        builder.CloseComponent();
                        builder.CloseElement();

                        // The index counts reservable products in ComponentProducts order; index 0
                        // is the product whose date and event picks can move the dates of the
                        // others.
                        foreach (var (product, index) in _reservableComponentProducts.Select((product, index) => (product, index)))
                        {
                            ProductComponentResult productResult = _results.First(c => c.CoreProductId == product.CoreProductId);
                            builder.OpenComponent<Accordion>(29);
                            builder.AddAttribute(30, "DisableHeaderPadding", true);
                            builder.AddAttribute(31, "Id", ToAccordionId(product.CoreProductId));
                            builder.AddAttribute(32, "Expanded", (object)(bool?)OpenAccordions.Contains(product.CoreProductId));
                            builder.AddAttribute(33, "OnAccordionExpanded", EventCallback.Factory.Create(this, () => OnAccordionExpanded(product.CoreProductId)));
                            builder.AddAttribute(34, "OnAccordionCollapsed", EventCallback.Factory.Create(this, () => OnAccordionCollapsed(product.CoreProductId)));
                            // Locks the accordion until the closest earlier reservable product has
                            // a selection, so products are booked in order.
                            builder.AddAttribute(35, "DisableExpansion", !IsPreviousProductCompleted(product.CoreProductId));
                            builder.AddAttribute(36, "DisableMargin", true);
                            builder.AddAttribute(37, "Header", (RenderFragment)(header =>
                            {
                                EProductEventResponse selectedEvent = GetEventForCoreProduct(product.CoreProductId);
                                header.OpenComponent<EventSelectorAccordionHeader>(38);
                                header.AddAttribute(39, "ProductName", product.Description);
                                header.AddAttribute(40, "HasSelection", selectedEvent != null);
                                header.AddAttribute(41, "StartTime", (object)selectedEvent?.StartTime);
                                header.AddAttribute(42, "EndTime", (object)selectedEvent?.EndTime);
                                header.CloseComponent();
                            }));
                            builder.AddAttribute(43, "Body", (RenderFragment)(body => BuildComponentProductBody(body, product, index, productResult)));
                            builder.CloseComponent();
                        }

                        // Empty scoped element emitted after the list of accordions.
                        builder.AddMarkupContent(66, "<div " + CssScope + "></div>");
                    }
                    else
                    {
                        // Single-product mode reads the extra result entry added for CoreProductId
                        // in OnParametersSetAsync.
                        ProductComponentResult productResult = _results.First(c => c.CoreProductId == CoreProductId);
                        builder.OpenComponent<Accordion>(67);
                        builder.AddAttribute(68, "InitiallyExpanded", ExpandCards);
                        builder.AddAttribute(69, "DisableHeaderPadding", true);
                        builder.AddAttribute(70, "DisableMargin", true);
                        builder.AddAttribute(71, "Header", (RenderFragment)(header =>
                        {
                            EProductEventResponse selectedEvent = GetEventForCoreProduct(CoreProductId);
                            header.OpenComponent<EventSelectorAccordionHeader>(72);
                            header.AddAttribute(73, "ProductName", ProductName);
                            header.AddAttribute(74, "HasSelection", selectedEvent != null);
                            header.AddAttribute(75, "StartTime", (object)selectedEvent?.StartTime);
                            header.AddAttribute(76, "EndTime", (object)selectedEvent?.EndTime);
                            header.CloseComponent();
                        }));
                        builder.AddAttribute(77, "Body", (RenderFragment)(body => BuildSingleProductBody(body, productResult)));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
                else if (_results.Any(r => r.IsSearching))
                {
                    // Placeholder shown during the first search after a product change, before
                    // _showCalendarComponent becomes true.
                    builder.OpenComponent<CalendarSkeleton>(99);
                    builder.CloseComponent();
                }
            }
            else
            {
                builder.OpenElement(100, "div");
                builder.AddAttribute(101, CssScope);
                builder.OpenComponent<Text>(102);
                builder.AddAttribute(103, "Typography", (object)Typography.Caption);
                builder.AddAttribute(104, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(105, _localizer["Complete selections to see available reservations."].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Fills one component's accordion body with the date selector and that day's events. It
        /// shows two skeleton cards while that product is searching, and the configured empty-day
        /// message when the day has no events or is disabled.
        /// </summary>
        private void BuildComponentProductBody(RenderTreeBuilder body, EProductComponentResponse product, int index, ProductComponentResult productResult)
        {
            body.OpenElement(44, "div");
            body.AddAttribute(45, "class", "selection-container");
            body.AddAttribute(46, CssScope);
            body.OpenComponent<EventDateSelector>(47);
            body.AddAttribute(48, "EarliestSelectableDate", (object)DateTime.Today);
            body.AddAttribute(49, "DisabledMessage", _localizer["Sold Out"].Value);
            body.AddAttribute(50, "SelectedDate", (object)(DateTime?)productResult.SelectedDate);
            body.AddAttribute(51, "Loading", (object)(bool?)productResult.IsSearching);
            // The picker greys out days for which EventIsDisabled returns true, based only on
            // events already loaded for this product.
            body.AddAttribute(52, "IsDisabledFunc", (Func<DateTime, bool>)(date => EventIsDisabled(date, product.CoreProductId)));
            // Moving to another week searches from that week's start and marks the date as
            // user-moved, so later auto-alignment leaves this product alone.
            body.AddAttribute(53, "OnDateRangeChanged", EventCallback.Factory.Create<DateTime>(this, startOfWeek => SearchEvents(startOfWeek, product.CoreProductId, true, false)));
            body.AddAttribute(54, "OnDateChanged", EventCallback.Factory.Create<DateTime>(this, d => OnSelectDate(product.CoreProductId, d, index)));
            body.CloseComponent();

            if (!productResult.IsSearching)
            {
                // Events for the selected calendar day, sorted by start time and then description;
                // events without a start time are dropped.
                List<EProductEventResponse> dayEvents = (productResult.Events ?? new List<EProductEventResponse>())
                    .Where(e => e.StartTime.HasValue && e.StartTime.Value.Date == productResult.SelectedDate.Date)
                    .OrderBy(e => e.StartTime.Value)
                    .ThenBy(e => e.Description)
                    .ToList();

                if (dayEvents.Any() && !EventIsDisabled(productResult.SelectedDate, product.CoreProductId))
                {
                    foreach (EProductEventResponse eventResponse in dayEvents)
                    {
                        // A fully booked, non-reservable event is hidden unless the sold-out
                        // display setting is on.
                        if (eventResponse.RemainingCapacity != 0 || eventResponse.Reservable || _shouldDisplayFullyBookedEvents)
                        {
                            body.OpenComponent<EventProductSelectionCard>(55);
                            body.AddAttribute(56, "Event", (object)eventResponse);
                            body.AddAttribute(57, "OnEventSelected", EventCallback.Factory.Create<EProductEventResponse>(this,
                                e => HandleEventSelection(e, product.CoreProductId, index, eventResponse.StartTime.Value)));
                            body.AddAttribute(58, "Selected", IsEventSelected(eventResponse.Id, product.CoreProductId));
                            // Asks the shared helper whether this event's time range relates to
                            // selections held for other products; without selections or complete
                            // times it reports (false, UnSelected).
                            body.AddAttribute(59, "SlotOccupied", (object)EventWithDatesExistsInLastSelectedEvents(
                                eventResponse.StartTime, eventResponse.EndTime, product.CoreProductId, eventResponse.Id));
                            body.CloseComponent();
                        }
                    }
                }
                else
                {
                    body.OpenElement(60, "div");
                    body.AddAttribute(61, CssScope);
                    body.OpenComponent<Text>(62);
                    body.AddAttribute(63, "ChildContent", (RenderFragment)(content => content.AddContent(64, _noEventsMessaging)));
                    body.CloseComponent();
                    body.CloseElement();
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    body.OpenComponent<EventSkeleton>(65);
                    body.CloseComponent();
                }
            }
            body.CloseElement();
        }

        /// <summary>
        /// Same layout as the component body, but for the main product. It waits until no result at
        /// all is searching, and passes the picker's selected date rather than the event start on
        /// selection.
        /// </summary>
        private void BuildSingleProductBody(RenderTreeBuilder body, ProductComponentResult productResult)
        {
            body.OpenElement(78, "div");
            body.AddAttribute(79, "class", "selection-container");
            body.AddAttribute(80, CssScope);
            body.OpenComponent<EventDateSelector>(81);
            body.AddAttribute(82, "EarliestSelectableDate", (object)DateTime.Today);
            body.AddAttribute(83, "SelectedDate", (object)(DateTime?)productResult.SelectedDate);
            body.AddAttribute(84, "IsDisabledFunc", (Func<DateTime, bool>)(date => EventIsDisabled(date, CoreProductId)));
            body.AddAttribute(85, "OnDateRangeChanged", EventCallback.Factory.Create<DateTime>(this, startOfWeek => SearchEvents(startOfWeek, CoreProductId, true, false)));
            body.AddAttribute(86, "Loading", (object)(bool?)productResult.IsSearching);
            body.AddAttribute(87, "OnDateChanged", EventCallback.Factory.Create<DateTime>(this, d => OnSelectDate(CoreProductId, d, 0)));
            body.CloseComponent();

            if (!_results.Any(r => r.IsSearching))
            {
                List<EProductEventResponse> events = productResult.Events;
                bool hasDayEvents = events
                    .Where(e => e.StartTime.HasValue && e.StartTime.Value.Date == productResult.SelectedDate.Date)
                    .OrderBy(e => e.StartTime.Value)
                    .ThenBy(e => e.Description)
                    .ToList()
                    .Any();

                if (hasDayEvents && !EventIsDisabled(productResult.SelectedDate, CoreProductId))
                {
                    // Repeats the day filter without the StartTime check; only events already
                    // confirmed by hasDayEvents for this day are iterated.
                    foreach (EProductEventResponse eventResponse in events
                        .Where(e => e.StartTime.Value.Date == productResult.SelectedDate.Date)
                        .OrderBy(e => e.StartTime.Value)
                        .ThenBy(e => e.Description))
                    {
                        if (eventResponse.RemainingCapacity != 0 || eventResponse.Reservable || _shouldDisplayFullyBookedEvents)
                        {
                            body.OpenComponent<EventProductSelectionCard>(88);
                            body.AddAttribute(89, "Event", (object)eventResponse);
                            body.AddAttribute(90, "OnEventSelected", EventCallback.Factory.Create<EProductEventResponse>(this,
                                e => HandleEventSelection(e, CoreProductId, 0, productResult.SelectedDate)));
                            body.AddAttribute(91, "Selected", IsEventSelected(eventResponse.Id, CoreProductId));
                            // Only the single-product cards receive the in-progress booking
                            // setting.
                            body.AddAttribute(92, "AllowInProgressEventBooking", _allowInProgressEventBooking);
                            body.CloseComponent();
                        }
                    }
                }
                else
                {
                    body.OpenElement(93, "div");
                    body.AddAttribute(94, CssScope);
                    body.OpenComponent<Text>(95);
                    body.AddAttribute(96, "ChildContent", (RenderFragment)(content => content.AddContent(97, _noEventsMessaging)));
                    body.CloseComponent();
                    body.CloseElement();
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    body.OpenComponent<EventSkeleton>(98);
                    body.CloseComponent();
                }
            }
            body.CloseElement();
        }

        /// <summary>
        /// Reads event display settings before any search runs, so the filters in the render tree
        /// and EventIsDisabled see the configured values.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            BootstrapInfo bootstrapContent = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            _shouldDisplayFullyBookedEvents = bootstrapContent.EventSettings.DisplaySoldOutEvents;
            _noEventsMessaging = bootstrapContent.EventSettings.EmptyEventDayMessaging;
            _allowInProgressEventBooking = bootstrapContent.EventSettings.AllowInProgressEventBooking;
            // Waits 1000 ms after the last invocation, then refreshes all open accordions; the
            // bool argument is ignored.
            _searchDebouncer = new DebouncerCallback<bool>(_ => StartSearch(false), 1000);

            // The module is imported only when the runtime supports synchronous in-process calls;
            // elsewhere _script stays null and scrolling is skipped.
            if (this._jsRuntime is IJSInProcessRuntime)
            {
                IJSInProcessObjectReference script = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>(
                    "import", "./Pages/Shop/Components/EventSelector.razor.js");
                _script = script;
            }

            // Unsubscribed in both dispose methods.
            _basketService.AddedToCart += OnAddedToCart;
            await base.OnInitializedAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Rebuilds all per-product state only when CoreProductId changes, so re-renders from
            // the parent keep the user's dates and loaded events.
            if (_prevCoreId != CoreProductId)
            {
                _prevCoreId = CoreProductId;
                _showCalendarComponent = false;

                _reservableProductIds = ComponentProducts
                    .Where(x => x.AllowReservation)
                    .OrderBy(c => c.DisplayOrder)
                    .Select((s, index) => (s.CoreProductId, Index: index));

                // Reservable products get consecutive days: with currentDate at day D and
                // reservable components A and B in DisplayOrder, A starts at D and B at D+1.
                // Non-reservable ones match the default tuple, whose CoreProductId is 0, and keep
                // D.
                DateTime currentDate = DefaultDate ?? DateTime.Now;
                _results = _componentProducts.Select((pc, Index) =>
                {
                    var res = _reservableProductIds.FirstOrDefault(f => f.CoreProductId == pc.CoreProductId);
                    return new ProductComponentResult
                    {
                        CoreProductId = pc.CoreProductId,
                        SelectedDate = res.CoreProductId != 0 ? currentDate.AddDays(res.Index) : currentDate
                    };
                }).ToList();

                // Add extra item in case main item isn't the reservable one
                _results.Add(new ProductComponentResult
                {
                    CoreProductId = CoreProductId,
                    SelectedDate = currentDate
                });

                // In bundle mode the first reservable component by DisplayOrder opens first;
                // otherwise, or when none is reservable, the main product does.
                int accordIndex = ComponentProductMode ? _componentProducts?.FirstOrDefault(x => x.AllowReservation)?.CoreProductId ?? CoreProductId : CoreProductId;
                OpenAccordions = new List<int> { accordIndex };
                if (_allFiltersPopulated)
                {
                    // Starts the first week up to three days before the current date but never
                    // before today. Date today gives 0; five days ahead gives -5, clamped to -3;
                    // yesterday gives +1, landing on today.
                    int daysToSubtract = Math.Max(-(currentDate.Date - DateTime.Today).Days, -3);
                    var searchDate = currentDate.AddDays(daysToSubtract);

                    await SearchEvents(searchDate, accordIndex);
                }
            }
        }

        /// <summary>
        /// Handler for the basket event; as an async void method it discards any exception, since
        /// nothing could await it.
        /// </summary>
        private async void OnAddedToCart(object sender, bool success)
        {
            try
            {
                await StartSearch(success);
            }
            catch { }
        }

        /// <summary>
        /// A date picked on the first reservable product shifts every unmoved product to
        /// consecutive days; any other pick turns that alignment off. The picked product is then
        /// marked moved so later alignment skips it.
        /// </summary>
        private void OnSelectDate(int coreProductId, DateTime newDate, int index = 0)
        {
            if (index == 0 && _setSelectedDate)
                SetConsecutiveDates(newDate);

            else
                _setSelectedDate = false;

            var searchResponse = _results.First(c => c.CoreProductId == coreProductId);
            searchResponse.SelectedDate = newDate;
            searchResponse.HasMovedDate = true;

            StateHasChanged();
        }

        private async Task StartSearch(bool addedToCart = false)
        {
            // Falls back from the last window to three days before DefaultDate, then to three days
            // before today.
            DateTime searchDate = _lastSearchDate ?? DefaultDate?.AddDays(-3) ?? DateTime.Today.AddDays(-3);
            if (_componentProducts != null)
            {
                // Searches run one after another, refreshing only accordions that are currently
                // open.
                foreach (var prodId in OpenAccordions)
                {
                    await SearchEvents(searchDate, prodId);
                }
            }
            else
            {
                await SearchEvents(searchDate, CoreProductId);
            }
        }

        private void HandleAttributeSelected(AttributeSelection selection, int value)
        {
            // Ignores a value that is already selected, so no duplicate ids reach the filter
            // request.
            if (!selection.SelectedValues.Contains(value))
            {
                selection.SelectedValues.Add(value);
                OnAttributeSelectionsChanged();
            }
        }

        private void HandleAttributeDeselected(AttributeSelection selection, int value)
        {
            // The change handler runs even when the value was not in the list.
            _ = selection.SelectedValues.Remove(value);
            OnAttributeSelectionsChanged();
        }

        private void OnAttributeSelectionsChanged()
        {
            // Once the user has moved any date, filter changes no longer let a search jump the
            // selected date.
            if (!_results.Any(r => r.HasMovedDate))
            {
                _eventFiltersChanged = true;
            }

            if (_allFiltersPopulated)
            {
                // Searches only when every attribute has a value; otherwise the render tree shows
                // the completion prompt instead.
                _searchDebouncer?.Invoke(true);
            }
        }

        /// <summary>
        /// Loads a seven-day window of events for one product and stores them in its result. It
        /// marks the result as searching while it waits, may move its selected date to the first
        /// reservable event, shows the calendar and scrolls to the accordion on first open. With
        /// isNewWeek the date counts as user-moved.
        /// </summary>
        private async Task SearchEvents(DateTime? searchDate, int coreProductId, bool isNewWeek = false, bool addedToCart = false)
        {
            searchDate ??= DateTime.Today;

            if (!addedToCart)
            {
                // Calls other than cart refreshes stop here with a short banner when any filter is
                // empty.
                if (!_allFiltersPopulated || AttributeSelections == null)
                {
                    _bannerService.Open(new BannerRequest
                    {
                        BannerVariant = BannerVariant.Info,
                        Message = _localizer["Please populate all filters."],
                        Timeout = 500
                    });

                    return;
                }
            }

            ProductComponentResult searchResponse = _results.First(c => c.CoreProductId == coreProductId);
            searchResponse.IsSearching = true;
            // Week navigation counts as a user move; other searches keep the flag as it was.
            searchResponse.HasMovedDate = isNewWeek ? true : searchResponse.HasMovedDate;

            EProductEventRequest request = new ()
            {
                CoreProductId = coreProductId,
                AppliedFilters = new List<AppliedFilter>()
            };

            // One filter per attribute, passing the selected value id list itself rather than a
            // copy.
            foreach (AttributeSelection selection in AttributeSelections)
            {
                request.AppliedFilters.Add(new AppliedFilter
                {
                    AttributeId = selection.Attribute.Id,
                    AttributeValueIds = selection.SelectedValues
                });
            }

            request.StartDate = searchDate;
            // Window covers StartDate to StartDate plus seven days; for a search from day D the
            // end is D+7.
            request.EndDate = searchDate.Value.AddDays(7);
            _lastSearchDate = searchDate;
            List<EProductEventResponse> events = await SearchEventsFunc(request);
            searchResponse.Events = events;
            searchResponse.IsSearching = false;

            // When nothing starts on the search day, moves the date to the earliest reservable
            // event if that is later than the current selection, or whenever filters just changed.
            // Min over an empty set of nullable dates yields null, which leaves the date alone.
            if (!events.Any(r => r.StartTime.Value.Date == searchDate))
            {
                DateTime? firstReservableProduct = events.Where(r => r.Reservable).Min(c => c.StartTime);
                if ((firstReservableProduct.HasValue && firstReservableProduct > searchResponse.SelectedDate)
                    || (firstReservableProduct.HasValue && _eventFiltersChanged))
                {
                    searchResponse.SelectedDate = firstReservableProduct.Value;
                    SetConsecutiveDates(firstReservableProduct.Value);
                }
            }

            _showCalendarComponent = true;
            _eventFiltersChanged = false;
            StateHasChanged();
            // Scrolls to the accordion that matches ToAccordionId; if the module was already
            // disposed, the scroll is skipped.
            try
            {
                if (_script != null && !_alreadyOpened.Contains(coreProductId))
                {
                    await _script.InvokeVoidAsync("scrollToContent", "#" + ToAccordionId(coreProductId));
                }
            }
            catch (ObjectDisposedException) { }
            searchResponse = null;
        }

        /// <summary>
        /// A day is disabled when the product has no events, none on that day, or, with sold-out
        /// events hidden, none on that day that is reservable.
        /// </summary>
        private bool EventIsDisabled(DateTime date, int coreProductId)
        {
            var searchResponse = _results.First(c => c.CoreProductId == coreProductId);

            if (searchResponse.Events == null || !searchResponse.Events.Any())
                return true;

            if (!searchResponse.Events.Any(e => e.StartTime.Value.Date == date.Date))
                return true;

            if (!_shouldDisplayFullyBookedEvents && 
                !searchResponse.Events.Any(e => e.StartTime.Value.Date == date.Date && e.Reservable))
                return true;

            return false;
        }

        private EProductEventResponse GetEventForCoreProduct(int coreProductId)
        {
            // Returns null for a product with no recorded selection, and also when the parent
            // passed no EventSelections.
            if (EventSelections == null || !EventSelections.ContainsKey(coreProductId))
                return null;

            return EventSelections[coreProductId].Event;
        }

        private bool IsEventSelected(int id, int coreProductId)
        {
            EProductEventResponse selectedEvent = GetEventForCoreProduct(coreProductId);
            return selectedEvent != null && selectedEvent?.Id == id;
        }

        /// <summary>
        /// Applies the same alignment latch as OnSelectDate, then passes the selection and the
        /// current filters to the parent before moving on to the next product.
        /// </summary>
        private async Task HandleEventSelection(EProductEventResponse response, int coreProductId, int index, DateTime selectedDateTime)
        {
            if (index == 0 && _setSelectedDate)
                SetConsecutiveDates(selectedDateTime);
            else
                _setSelectedDate = false;

            EventSelection eventSelection = new(coreProductId, response);
            await OnEventSelected.InvokeAsync((eventSelection, AttributeSelections));
            await ScrollToNextEvent(eventSelection);
        }

        /// <summary>
        /// Opens the product that follows the selected one in ComponentProducts order; nothing
        /// happens after the last one. When two or more accordions are open, the oldest entry is
        /// collapsed unless it is the next product.
        /// </summary>
        private async Task ScrollToNextEvent(EventSelection currentSelection)
        {
            var current = ComponentProducts.FirstOrDefault(x => x.CoreProductId == currentSelection.CoreProductId);
            if (current == null) return;

            var currentIndex = ComponentProducts.IndexOf(current);
            if (currentIndex == -1) return;

            var next = currentIndex + 1 < ComponentProducts.Count ? ComponentProducts[currentIndex + 1] : null;
            if (next == null) return;
            if (next != null)
            {
                var lastIndex = OpenAccordions.First();
                if (OpenAccordions.Count >= 2)
                {
                    if (lastIndex != next.CoreProductId)
                    {
                        OnAccordionCollapsed(lastIndex);
                    }
                }


                await OnAccordionExpanded(next.CoreProductId);
            }
        }

        /// <summary>
        /// Adds the product to OpenAccordions and loads its events the first time, starting three
        /// days before its selected date and clamped to the present. It is recorded as opened only
        /// after that search, so the first search still scrolls to it.
        /// </summary>
        private async Task OnAccordionExpanded(int coreProductId)
        {
            OpenAccordions.Add(coreProductId);
            ProductComponentResult c = _results.First(c => c.CoreProductId == coreProductId);
            if (c.Events == null)
            {
                // if events are not loaded yet, fetch them
                DateTime searchDate = c.SelectedDate.AddDays(-3);
                if (searchDate < DateTime.Now) searchDate = DateTime.Now;
                await SearchEvents(searchDate, coreProductId);
            }

            if (!_alreadyOpened.Contains(coreProductId))
            {
                _alreadyOpened.Add(coreProductId);
            }
        }

        private void OnAccordionCollapsed(int coreProductId)
        {
            OpenAccordions.Remove(coreProductId);
        }

        private (bool, EventSelectorStates) EventWithDatesExistsInLastSelectedEvents(DateTime? startDate, DateTime? endDate, int coreProductId, int eventResponseId)
        {
            if (EventSelections != null && startDate.HasValue && endDate.HasValue)
            {
                return EventSelectionHelpers.EventWithDatesExistsInLastSelectedEvents(eventSelections: EventSelections, startDate: startDate.Value,
                    endDate: endDate.Value, coreProductId: coreProductId, eventResponseId: eventResponseId);
            }
            return (false, EventSelectorStates.UnSelected);
        }

        /// <summary>
        /// Walks back in ComponentProducts order to the closest reservable product and reports
        /// whether it has a selection; non-reservable products in between are skipped. For the list
        /// [A reservable, B not, C reservable], C is enabled only once A has a selection; A, being
        /// first, is always enabled.
        /// </summary>
        private bool IsPreviousProductCompleted(int currentProductCoreProductId)
        {
            // Get the index of the current product
            var currentProductIndex = ComponentProducts.FindIndex(p => p.CoreProductId == currentProductCoreProductId);
            if (currentProductIndex <= 0) return true; // If it's the first product, no previous completion needed

            // Iterate backwards to check the previous product that requires reservation
            for (int i = currentProductIndex - 1; i >= 0; i--)
            {
                var previousProduct = ComponentProducts[i];

                // Check if the previous product requires reservation
                if (previousProduct.AllowReservation)
                {
                    // Check if an event has been selected for the previous product
                    return EventSelections?.Any(kvp => kvp.Key == previousProduct.CoreProductId) ?? false;
                }
            }

            return true;
        }

        private bool IsProductCompleted(int currentProductCoreProductId)
        {
            // True when EventSelections holds an entry for the given product id; null selections
            // count as not completed.
            return EventSelections?.Any(kvp => kvp.Key == currentProductCoreProductId) ?? false;
        }

        private string ToAccordionId(int coreId)
        {
            // Used both as the accordion Id and, prefixed with '#', as the scroll selector, so
            // both must stay in this format.
            return $"acc-{coreId}";
        }

        /// <summary>
        /// The asynchronous disposal path detaches the cart handler and releases the JS module.
        /// Dispose also detaches the cart handler.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            _basketService.AddedToCart -= OnAddedToCart;
            if (_script != null)
            {
                await _script.DisposeAsync();
            }
        }

        /// <summary>
        /// Synchronous counterpart that also disposes the injected bootstrap service.
        /// </summary>
        public void Dispose()
        {
            _basketService.AddedToCart -= OnAddedToCart;
            _script?.Dispose();
            _bootstrapService?.Dispose();
        }

        private bool ShowInfoModalButton((string Description, int AttrValId) option)
        {
            // Searches the value options of every attribute by id; the button shows only when that
            // value has non-empty help text.
            var attrVal = AttributeSelections?.SelectMany(x => x.Attribute.ValueOptions)?.FirstOrDefault(x => x.Id == option.AttrValId);
            return !string.IsNullOrEmpty(attrVal?.HelpText);
        }

        private async Task OpenInfoModal((string Description, int AttrValId) option)
        {
            var attrVal = AttributeSelections?.SelectMany(x => x.Attribute.ValueOptions)?.FirstOrDefault(x => x.Id == option.AttrValId);
            // Same lookup as ShowInfoModalButton; the modal uses the value as its title and the
            // help text as its content.
            if (!string.IsNullOrEmpty(attrVal.HelpText))
            {
                await _modalService.Open(new ModalRequest(typeof(InfoModal), false, false, new()
                {
                    { nameof(InfoModal.Title), attrVal.Value },
                    { nameof(InfoModal.Content), attrVal.HelpText },
                }));
            }
        }

        /// <summary>
        /// Shifts every reservable product whose date the user has not moved to the selected day
        /// plus its DisplayOrder index. Picking day D gives the second reservable product D+1 and
        /// the third D+2. Results not matched in _reservableProductIds fail the id comparison and
        /// are left alone.
        /// </summary>
        private void SetConsecutiveDates(DateTime selectedDateTime)
        {
            foreach (var pc in _results)
            {
                var res = _reservableProductIds.FirstOrDefault(f => f.CoreProductId == pc.CoreProductId);

                if (!pc.HasMovedDate && res.CoreProductId == pc.CoreProductId)
                {
                    pc.SelectedDate = selectedDateTime.AddDays(res.Index);
                }
            }
        }
    }
}
