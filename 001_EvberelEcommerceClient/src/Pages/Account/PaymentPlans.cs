/*
 * Blazor page that lists the signed-in user's guest payment plan installments and lets the payee
 * pick pending or overdue ones to pay now or move to another card. OnInitializedAsync reads the
 * "page" and "status" query values, shows a result banner, and loads the plans through Initialize.
 * Initialize sorts the plans and marks all of them as filtered, and SetVisiblePlans cuts one page
 * of ids out of that filtered list. Filter changes and location changes each rebuild that page.
 * The checkboxes and both action buttons share the selected-id list, and Dispose must detach the
 * LocationChanged handler that initialization attaches.
 */
#pragma warning disable 1591

namespace Evberel.Ecommerce.Client.Pages.Account
{
    #region Using Directives

    using Blazored.SessionStorage;
    using System.Collections.Generic;
    using System.Linq;
    using TraderX.Core.Essentials.Shared.Services;
    using System.Threading.Tasks;
    using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
    using System;
    using Evberel.Ecommerce.Client.Pages.Account.Components;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Evberel.Ecommerce.ViewModel.Shared.Models;
    using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
    using Evberel.Ecommerce.ViewModel.Shared.Models.Account.PaymentPlans;
    using Microsoft.Extensions.Localization;
    using Evberel.Ecommerce.Client.Shared.Layouts;
    using Evberel.Components.Shared;
    using Evberel.Components.Client;
    using Microsoft.AspNetCore.WebUtilities;
    using Microsoft.JSInterop;
    using TraderX.Core.Essentials.Client.Components;
    using TraderX.Core.Shared.Client.StateManagement;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Authorization;
    using Evberel.Ecommerce.Client.Shared.Components;
    using Evberel.Ecommerce.Client.Shared.Components.EvberelTable;
    using Evberel.Ecommerce.ViewModel.Shared.Extensions;

    #endregion

    /// <summary>
    /// The page requires an authenticated user, renders inside AccountLayout and is reached at
    /// /account/payments/paymentplans. It also implements IDisposable so it can unsubscribe from
    /// navigation events.
    /// </summary>
    [Authorize]
    [Layout(typeof(AccountLayout))]
    [Route("/account/payments/paymentplans")]
    public class PaymentPlans : ComponentBase, IDisposable
    {
        #region Injections

        [Inject] private ISessionStorageService _sessionStorage { get; set; }
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IEvberelModalService _modalService { get; set; }
        [Inject] private IEvberelBannerService _bannerService { get; set; }
        [Inject] private IAccountPaymentPlanApi _paymentPlanApi { get; set; }
        [Inject] private ICultureProvider _cultureProvider { get; set; }
        [Inject] private IStringLocalizer<PaymentPlans> _localizer { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// True while PromptPayNow or ChangeCardToken is running. Together with an empty selection,
        /// it disables both action buttons so a second click cannot start a parallel submit.
        /// </summary>
        private bool _isSubmitting;
        /// <summary>
        /// Filled by the component reference capture in the render tree. It is only set once the
        /// Loaded branch has rendered a non-empty list, and FilterPaymentPlans calls
        /// ResetPagination on it.
        /// </summary>
        private Pagination _pagination;
        /// <summary>
        /// Zero-based page index. The "page" query value is one-based and is converted when read.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Drives the ActivityStatusView that switches between the ghost tiles and the loaded
        /// table.
        /// </summary>
        private ActivityMonitor _tableMonitor = new ActivityMonitor();
        /// <summary>
        /// Tracks only the PayInstallments call made from inside the Pay Now modal.
        /// </summary>
        private ActivityMonitor _buttonMonitor = new ActivityMonitor();
        /// <summary>
        /// Every plan returned by the API, kept in the sort order set by Initialize. The render
        /// tree still shows ghost tiles if this is null.
        /// </summary>
        private List<GuestPaymentPlanInfo> _paymentPlans = new List<GuestPaymentPlanInfo>();
        private List<int> _selectedPaymentPlanIds = new List<int>();
        /// <summary>
        /// Ids that pass the current filters, in the same order as _paymentPlans. Its count is the
        /// total that the pagination component works from.
        /// </summary>
        private List<int> _filteredPaymentPlanIds = new List<int>();
        /// <summary>
        /// Ids on the current page only, a slice of _filteredPaymentPlanIds taken by
        /// SetVisiblePlans.
        /// </summary>
        private List<int> _visiblePaymentPlanIds = new List<int>();
        private int _pageSize = 10;

        #endregion

        #region Rendering

        /// <summary>
        /// The render tree is built by hand. Each sequence number is a fixed constant per source
        /// position so the diff engine can match frames between renders, and numbers inside lambdas
        /// are reused on every invocation.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EvberelTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, _localizer["Payment Plans"])));
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "bg-white panel py-4");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "container-md");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "mb-3");
            builder.OpenComponent<Text>(13);
            builder.AddAttribute(14, "Typography", Typography.H3);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(16, _localizer["Payment Plans"])));
            builder.CloseComponent();
            builder.CloseElement();

            // ActivityStatusView picks one of the three fragments below from _tableMonitor's
            // state. Both Initializing and Loading show the same ghost tiles.
            builder.OpenComponent<ActivityStatusView>(18);
            builder.AddAttribute(19, "Monitor", _tableMonitor);
            builder.AddAttribute(20, "Initializing", (RenderFragment)(ghostBuilder =>
            {
                ghostBuilder.OpenComponent<PaymentPlansGhostTiles>(21);
                ghostBuilder.CloseComponent();
            }));
            builder.AddAttribute(22, "Loading", (RenderFragment)(ghostBuilder =>
            {
                ghostBuilder.OpenComponent<PaymentPlansGhostTiles>(23);
                ghostBuilder.CloseComponent();
            }));
            builder.AddAttribute(24, "Loaded", (RenderFragment)(loadedBuilder =>
            {
                // A null list falls back to the ghost tiles instead of throwing on Count.
                if (_paymentPlans == null)
                {
                    loadedBuilder.OpenComponent<PaymentPlansGhostTiles>(246);
                    loadedBuilder.CloseComponent();
                    return;
                }

                // With no plans at all, only the empty-state message is rendered. The filters,
                // buttons, table and pagination are skipped, so _pagination is not captured in
                // this case.
                if (_paymentPlans.Count == 0)
                {
                    loadedBuilder.OpenElement(240, "div");
                    loadedBuilder.AddAttribute(241, "class", "text-center p-5 evberel-text--disabled");
                    loadedBuilder.OpenComponent<Text>(243);
                    loadedBuilder.AddAttribute(244, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(245, _localizer["You currently have no Payment Plans to review."])));
                    loadedBuilder.CloseComponent();
                    loadedBuilder.CloseElement();
                    return;
                }

                loadedBuilder.OpenElement(25, "div");

                loadedBuilder.OpenElement(27, "div");
                loadedBuilder.AddAttribute(28, "class", "d-flex flex-column-reverse flex-md-row justify-content-md-between");

                loadedBuilder.OpenElement(30, "div");
                loadedBuilder.AddAttribute(31, "class", "flex-grow-1");
                loadedBuilder.OpenComponent<PaymentPlanFilters>(33);
                // The filter component receives the full unfiltered list, and each change it
                // reports is routed to FilterPaymentPlans.
                loadedBuilder.AddAttribute(34, "OnFiltersChanged", EventCallback.Factory.Create<PaymentPlanFiltersRequest>(this, FilterPaymentPlans));
                loadedBuilder.AddAttribute(35, "PaymentPlans", _paymentPlans);
                loadedBuilder.CloseComponent();
                loadedBuilder.CloseElement();

                loadedBuilder.OpenElement(37, "div");
                loadedBuilder.AddAttribute(38, "class", "d-flex flex-column gap-2 mb-4 mb-md-0");
                loadedBuilder.OpenComponent<Text>(40);
                loadedBuilder.AddAttribute(41, "Class", "text-primary");
                loadedBuilder.AddAttribute(42, "Typography", Typography.Subtitle2);
                loadedBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(44, _localizer["For Selected Installments"])));
                loadedBuilder.CloseComponent();

                loadedBuilder.OpenElement(46, "div");
                loadedBuilder.AddAttribute(47, "class", "d-flex flex-column flex-md-row gap-2");
                loadedBuilder.OpenComponent<Button>(49);
                loadedBuilder.AddAttribute(50, "CssClass", "text-nowrap");
                // Both buttons stay disabled until at least one installment is ticked, and again
                // while a submit is in progress.
                loadedBuilder.AddAttribute(51, "Disabled", _selectedPaymentPlanIds.Count == 0 || _isSubmitting);
                loadedBuilder.AddAttribute(52, "Size", ButtonSize.Small);
                loadedBuilder.AddAttribute(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PromptPayNow));
                loadedBuilder.AddAttribute(54, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(55, _localizer["Pay Now"])));
                loadedBuilder.CloseComponent();
                loadedBuilder.OpenComponent<Button>(57);
                loadedBuilder.AddAttribute(58, "CssClass", "text-nowrap");
                loadedBuilder.AddAttribute(59, "Disabled", _selectedPaymentPlanIds.Count == 0 || _isSubmitting);
                loadedBuilder.AddAttribute(60, "Size", ButtonSize.Small);
                loadedBuilder.AddAttribute(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeCardToken));
                loadedBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(63, _localizer["Change Card"])));
                loadedBuilder.CloseComponent();
                loadedBuilder.CloseElement();
                loadedBuilder.CloseElement();

                loadedBuilder.CloseElement();

                loadedBuilder.OpenComponent<EvberelTable<GuestPaymentPlanInfo>>(65);
                // The table receives items from _paymentPlans, not from the id list. As a result
                // the rows keep the sort order from Initialize, and only plans whose id is on the
                // current page are shown.
                loadedBuilder.AddAttribute(66, "Items", _paymentPlans.Where(x => _visiblePaymentPlanIds.Contains(x.Id)));
                // Paid and cancelled installments are greyed out, but they still appear in the
                // table.
                loadedBuilder.AddAttribute(67, "RowClassFunc", new Func<GuestPaymentPlanInfo, string>(i =>
                    i.Status is InstallmentStatus.Paid or InstallmentStatus.Cancelled ? "evberel-text--disabled" : ""));
                loadedBuilder.AddAttribute(68, "DesktopContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<EvberelTableColumn<GuestPaymentPlanInfo>>(69);
                    columnsBuilder.AddAttribute(70, "HeaderContent", (RenderFragment)(headerBuilder => headerBuilder.AddContent(71, _localizer["Due Date"])));
                    columnsBuilder.AddAttribute(72, "CellTemplate", (RenderFragment<GuestPaymentPlanInfo>)(context => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<Text>(73);
                        cellBuilder.AddAttribute(74, "DisableMargin", true);
                        cellBuilder.AddAttribute(75, "Typography", Typography.Body2);
                        cellBuilder.AddAttribute(76, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(77, context.DueDate.ToShortDateString())));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<EvberelTableColumn<GuestPaymentPlanInfo>>(79);
                    columnsBuilder.AddAttribute(80, "HeaderContent", (RenderFragment)(headerBuilder => headerBuilder.AddContent(81, _localizer["Status"])));
                    columnsBuilder.AddAttribute(82, "CellTemplate", (RenderFragment<GuestPaymentPlanInfo>)(context => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<Text>(83);
                        cellBuilder.AddAttribute(84, "DisableMargin", true);
                        cellBuilder.AddAttribute(85, "Typography", Typography.Body2);
                        cellBuilder.AddAttribute(86, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(87, context.Status)));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<EvberelTableColumn<GuestPaymentPlanInfo>>(89);
                    columnsBuilder.AddAttribute(90, "CellClass", "payment-plan__payee");
                    columnsBuilder.AddAttribute(91, "HeaderContent", (RenderFragment)(headerBuilder => headerBuilder.AddContent(92, _localizer["Guest"])));
                    columnsBuilder.AddAttribute(93, "CellTemplate", (RenderFragment<GuestPaymentPlanInfo>)(context => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<Text>(94);
                        cellBuilder.AddAttribute(95, "DisableMargin", true);
                        cellBuilder.AddAttribute(96, "Title", context.GuestName);
                        cellBuilder.AddAttribute(97, "Typography", Typography.Body2);
                        cellBuilder.AddAttribute(98, "class", "text-nowrap");
                        cellBuilder.AddAttribute(99, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(100, context.GuestName)));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<EvberelTableColumn<GuestPaymentPlanInfo>>(102);
                    columnsBuilder.AddAttribute(103, "CellClass", "payment-plan__product");
                    columnsBuilder.AddAttribute(104, "HeaderContent", (RenderFragment)(headerBuilder => headerBuilder.AddContent(105, _localizer["Product"])));
                    columnsBuilder.AddAttribute(106, "CellTemplate", (RenderFragment<GuestPaymentPlanInfo>)(context => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<Text>(107);
                        cellBuilder.AddAttribute(108, "DisableMargin", true);
                        cellBuilder.AddAttribute(109, "Title", context.ProductDescription);
                        cellBuilder.AddAttribute(110, "Typography", Typography.Body2);
                        cellBuilder.AddAttribute(111, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(112, context.ProductDescription)));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<EvberelTableColumn<GuestPaymentPlanInfo>>(114);
                    columnsBuilder.AddAttribute(115, "HeaderContent", (RenderFragment)(headerBuilder => headerBuilder.AddContent(116, _localizer["Payment Plan"])));
                    columnsBuilder.AddAttribute(117, "CellTemplate", (RenderFragment<GuestPaymentPlanInfo>)(context => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<Text>(118);
                        cellBuilder.AddAttribute(119, "DisableMargin", true);
                        cellBuilder.AddAttribute(120, "Typography", Typography.Body2);
                        cellBuilder.AddAttribute(121, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(122, context.PaymentPlan)));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<EvberelTableColumn<GuestPaymentPlanInfo>>(124);
                    columnsBuilder.AddAttribute(125, "HeaderContent", (RenderFragment)(headerBuilder => headerBuilder.AddContent(126, _localizer["Credit/Debit Card"])));
                    columnsBuilder.AddAttribute(127, "CellTemplate", (RenderFragment<GuestPaymentPlanInfo>)(context => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<Text>(128);
                        cellBuilder.AddAttribute(129, "DisableMargin", true);
                        cellBuilder.AddAttribute(130, "Typography", Typography.Body2);
                        cellBuilder.AddAttribute(131, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(132, context.MaskedCardNumber)));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<EvberelTableColumn<GuestPaymentPlanInfo>>(134);
                    columnsBuilder.AddAttribute(135, "HeaderContent", (RenderFragment)(headerBuilder => headerBuilder.AddContent(136, _localizer["Amount"])));
                    columnsBuilder.AddAttribute(137, "CellTemplate", (RenderFragment<GuestPaymentPlanInfo>)(context => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<Text>(138);
                        cellBuilder.AddAttribute(139, "DisableMargin", true);
                        cellBuilder.AddAttribute(140, "Typography", Typography.Body2);
                        cellBuilder.AddAttribute(141, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(142, _cultureProvider.FormatCurrency(context.Amount.Value))));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<EvberelTableColumn<GuestPaymentPlanInfo>>(144);
                    // The last column has an empty header because it holds only the selection
                    // checkbox.
                    columnsBuilder.AddAttribute(145, "HeaderContent", (RenderFragment)(headerBuilder => { }));
                    columnsBuilder.AddAttribute(146, "CellTemplate", (RenderFragment<GuestPaymentPlanInfo>)(context => cellBuilder =>
                    {
                        // The `is ... or ...` pattern applies only to Status, so this reads as
                        // IsPayee AND (Pending OR Overdue). Installments the user does not pay,
                        // and those that are paid or cancelled, get no checkbox.
                        if (context.IsPayee && context.Status is InstallmentStatus.Pending or InstallmentStatus.Overdue)
                        {
                            cellBuilder.OpenComponent<BasicCheckbox>(147);
                            // The checkbox state is derived from the selection list on each render
                            // rather than stored in the checkbox.
                            cellBuilder.AddAttribute(148, "Value", (bool?)_selectedPaymentPlanIds.Contains(context.Id));
                            // The new checkbox value is ignored. Every change simply toggles the
                            // id, so the list and the box stay in step as long as each click
                            // raises exactly one change.
                            cellBuilder.AddAttribute(149, "ValueChanged", EventCallback.Factory.Create<bool?>(this, () => HandlePaymentPlanSelection(context.Id)));
                            cellBuilder.CloseComponent();
                        }
                    }));
                    columnsBuilder.CloseComponent();
                }));
                // On small screens each installment is rendered as a stacked label block instead
                // of table columns. It shows the same fields and uses the same checkbox rule as
                // the desktop cells.
                loadedBuilder.AddAttribute(150, "MobileTemplate", (RenderFragment<GuestPaymentPlanInfo>)(context => rowBuilder =>
                {
                    // The same Paid/Cancelled test as RowClassFunc. Here it marks the label as
                    // disabled and adds the mobile disabled style.
                    var isDisabled = context.Status is InstallmentStatus.Paid or InstallmentStatus.Cancelled;

                    rowBuilder.OpenElement(151, "label");
                    rowBuilder.AddAttribute(152, "disabled", isDisabled);
                    rowBuilder.AddAttribute(153, "class", "payment-plan__container--mobile p-1 d-flex flex-column gap-3 w-100 " + (isDisabled ? "payment-plan__container--mobile--disabled" : ""));

                    rowBuilder.OpenElement(155, "div");
                    rowBuilder.AddAttribute(156, "class", "d-flex justify-content-between w-100");
                    rowBuilder.OpenComponent<Text>(158);
                    rowBuilder.AddAttribute(159, "DisableMargin", true);
                    rowBuilder.AddAttribute(160, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(161, context.DueDate.ToShortDateString())));
                    rowBuilder.CloseComponent();
                    // Same selectability rule as the desktop checkbox column: payee only, and only
                    // when the status is Pending or Overdue.
                    if (context.IsPayee && context.Status is InstallmentStatus.Pending or InstallmentStatus.Overdue)
                    {
                        rowBuilder.OpenComponent<BasicCheckbox>(162);
                        rowBuilder.AddAttribute(163, "Value", (bool?)_selectedPaymentPlanIds.Contains(context.Id));
                        rowBuilder.AddAttribute(164, "ValueChanged", EventCallback.Factory.Create<bool?>(this, () => HandlePaymentPlanSelection(context.Id)));
                        rowBuilder.CloseComponent();
                    }
                    rowBuilder.CloseElement();

                    rowBuilder.OpenElement(166, "div");
                    rowBuilder.AddAttribute(167, "class", "row g-0 w-100");
                    rowBuilder.OpenElement(169, "div");
                    rowBuilder.AddAttribute(170, "class", "col-12 text-start");
                    rowBuilder.OpenComponent<Text>(172);
                    rowBuilder.AddAttribute(173, "Class", "text-nowrap");
                    rowBuilder.AddAttribute(174, "Typography", Typography.Body2);
                    rowBuilder.AddAttribute(175, "DisableMargin", true);
                    rowBuilder.AddAttribute(176, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(177, context.GuestName)));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();

                    rowBuilder.OpenElement(179, "div");
                    rowBuilder.AddAttribute(180, "class", "col-12");
                    rowBuilder.OpenElement(182, "div");
                    rowBuilder.AddAttribute(183, "class", "d-flex gap-2 justify-content-between align-items-center");
                    rowBuilder.OpenElement(185, "div");
                    rowBuilder.AddAttribute(186, "class", "overflow-hidden text-overflow-ellipsis");
                    rowBuilder.OpenComponent<Text>(188);
                    rowBuilder.AddAttribute(189, "Class", "text-nowrap");
                    rowBuilder.AddAttribute(190, "Typography", Typography.Body2);
                    rowBuilder.AddAttribute(191, "DisableMargin", true);
                    rowBuilder.AddAttribute(192, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(193, context.ProductDescription)));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();
                    rowBuilder.OpenElement(195, "div");
                    rowBuilder.AddAttribute(196, "class", "d-flex justify-content-end");
                    rowBuilder.OpenComponent<Text>(198);
                    rowBuilder.AddAttribute(199, "Typography", Typography.Body2);
                    rowBuilder.AddAttribute(200, "DisableMargin", true);
                    rowBuilder.AddAttribute(201, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(202, context.Status)));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();

                    rowBuilder.OpenElement(204, "div");
                    rowBuilder.AddAttribute(205, "class", "row g-0 w-100");
                    rowBuilder.OpenElement(207, "div");
                    rowBuilder.AddAttribute(208, "class", "col-3 overflow-hidden text-overflow-ellipsis");
                    rowBuilder.OpenComponent<Text>(210);
                    rowBuilder.AddAttribute(211, "Class", "text-nowrap");
                    rowBuilder.AddAttribute(212, "Typography", Typography.Body2);
                    rowBuilder.AddAttribute(213, "DisableMargin", true);
                    rowBuilder.AddAttribute(214, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(215, context.PaymentPlan)));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();
                    rowBuilder.OpenElement(217, "div");
                    rowBuilder.AddAttribute(218, "class", "col-6 overflow-hidden text-overflow-ellipsis px-2");
                    rowBuilder.OpenComponent<Text>(220);
                    rowBuilder.AddAttribute(221, "Class", "text-nowrap");
                    rowBuilder.AddAttribute(222, "Typography", Typography.Body2);
                    rowBuilder.AddAttribute(223, "DisableMargin", true);
                    rowBuilder.AddAttribute(224, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(225, context.MaskedCardNumber)));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();
                    rowBuilder.OpenElement(227, "div");
                    rowBuilder.AddAttribute(228, "class", "col-3 d-flex justify-content-end");
                    rowBuilder.OpenComponent<Text>(230);
                    rowBuilder.AddAttribute(231, "Typography", Typography.Body2);
                    rowBuilder.AddAttribute(232, "DisableMargin", true);
                    rowBuilder.AddAttribute(233, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(234, _cultureProvider.FormatCurrency(context.Amount.Value))));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();

                    rowBuilder.CloseElement();
                }));
                loadedBuilder.CloseComponent();

                // The pager works from the filtered count, not the full list. For example, 23
                // filtered plans with a page size of 10 gives three pages.
                loadedBuilder.OpenComponent<Pagination>(236);
                loadedBuilder.AddAttribute(237, "PageSize", _pageSize);
                loadedBuilder.AddAttribute(238, "TotalElements", _filteredPaymentPlanIds.Count);
                // Stores the rendered Pagination instance so FilterPaymentPlans can reset it
                // later.
                loadedBuilder.AddComponentReferenceCapture(239, value => _pagination = (Pagination)value);
                loadedBuilder.CloseComponent();

                loadedBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Data loading and query handling run only when the JS runtime is in-process, which is the
        /// case in Blazor WebAssembly. In other render modes the table monitor is simply left in
        /// its loading state.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (_jsRuntime is IJSInProcessRuntime)
            {
                var uri = new Uri(_navigationManager.Uri);
                var queryStrings = QueryHelpers.ParseQuery(uri.Query);

                // A one-based page value becomes a zero-based index. For example, page=3 gives 2,
                // and page=0 or a negative value is clamped to 0. A missing or non-numeric value
                // leaves the index at 0.
                if (queryStrings.TryGetValue("page", out var page) && int.TryParse(page, out var pageNumber))
                {
                    _currentPage = Math.Max(0, pageNumber - 1);
                }

                // The "status" value reports the outcome of an earlier update. Unknown values show
                // no banner but still trigger the URL cleanup below.
                if (queryStrings.ContainsKey("status"))
                {
                    switch (queryStrings["status"].ToString())
                    {
                        case "Success":
                            _bannerService.Open(new BannerRequest(_localizer["The selected Payment Plans have been successfully updated."], BannerVariant.Success, 3000));
                            break;
                        case "Cancel":
                            _bannerService.Open(new BannerRequest(_localizer["Update has been cancelled."], BannerVariant.Success, 3000));
                            break;
                        case "Fail":
                            _bannerService.Open(new BannerRequest(_localizer["Payment Plan failed to update."], BannerVariant.Danger, 3000));
                            break;
                    }

                    // Navigating to the bare path drops the query string so the banner is not
                    // repeated. _currentPage has already been read by this point.
                    _navigationManager.NavigateTo(uri.AbsolutePath, forceLoad: false, replace: false);
                }

                // Loading runs through the table monitor so the ghost tiles show until Initialize
                // finishes.
                await _tableMonitor.RunTask(Initialize());
            }
            else
            {
                _tableMonitor.IsLoading = true;
            }

            // Subscribed after the initial load. Dispose removes this handler so the navigation
            // manager stops calling into the page after it is gone.
            _navigationManager.LocationChanged += HandleLocationChanged;

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Fetches every plan, then sorts by the numeric value of Status from highest to lowest,
        /// then by earliest due date, then by guest name. Two plans with the same status and date
        /// are ordered alphabetically by guest.
        /// </summary>
        private async Task Initialize()
        {
            var paymentPlans = await _paymentPlanApi.GetAllGuestPaymentPlans();
            _paymentPlans = paymentPlans.OrderByDescending(x => (int)x.Status).ThenBy(x => x.DueDate).ThenBy(s => s.GuestName).ToList();
            // Every loaded plan starts out in the filtered set, so the pager counts all of them
            // until a filter change narrows it.
            _filteredPaymentPlanIds = _paymentPlans.Select(x => x.Id).ToList();

            SetVisiblePlans();
        }

        /// <summary>
        /// Re-reads the "page" query value on every navigation. If the value is missing or not a
        /// number, _currentPage keeps its previous value and the page is re-sliced as it is.
        /// </summary>
        private void HandleLocationChanged(object sender, LocationChangedEventArgs e)
        {
            var uri = new Uri(_navigationManager.Uri);
            var queryStrings = QueryHelpers.ParseQuery(uri.Query);

            if (queryStrings.TryGetValue("page", out var page) && int.TryParse(page, out var pageNumber))
            {
                _currentPage = Math.Max(0, pageNumber - 1);
            }

            SetVisiblePlans();
        }

        /// <summary>
        /// Takes one page of ids at offset _currentPage * _pageSize. For example, index 2 with size
        /// 10 skips 20 ids and takes up to 10. An offset past the end gives an empty page.
        /// </summary>
        private void SetVisiblePlans()
        {
            _visiblePaymentPlanIds = _filteredPaymentPlanIds
                .Skip(_currentPage * _pageSize)
                .Take(_pageSize)
                .ToList();

            // Called from a navigation event as well as from component callbacks. Location events
            // are not component event callbacks, so a re-render is requested explicitly.
            StateHasChanged();
        }

        /// <summary>
        /// Flips membership of the id in the selection, so duplicates never build up. The re-render
        /// happens because the EventCallback was created with this component as its receiver.
        /// </summary>
        private void HandlePaymentPlanSelection(int id)
        {
            if (_selectedPaymentPlanIds.Contains(id))
            {
                _selectedPaymentPlanIds.Remove(id);
            }
            else
            {
                _selectedPaymentPlanIds.Add(id);
            }
        }

        /// <summary>
        /// Handed to PayNowModal as a delegate, so the modal decides when the payment runs. It
        /// sends whatever ids are selected at that moment, and _buttonMonitor tracks the call.
        /// </summary>
        private async Task<List<PayInstallmentsResponse>> PayNow()
        {
            var result = await _buttonMonitor.RunTask(_paymentPlanApi.PayInstallments(_selectedPaymentPlanIds));

            return result;
        }

        /// <summary>
        /// Opens the confirmation modal for the selected installments and reloads the table only
        /// when the modal closes without cancel and with a true result. Afterwards it always clears
        /// the selection and the submitting flag, whatever the outcome.
        /// </summary>
        private async Task PromptPayNow()
        {
            _isSubmitting = true;

            if (_selectedPaymentPlanIds.Count != 0)
            {
                // The modal gets the PayNow delegate and the selected plans. The selected-plan
                // sequence is a deferred LINQ query and is evaluated only when the modal
                // enumerates it.
                var result = await _modalService.Open(new ModalRequest(
                    typeof(PayNowModal),
                    cancellable: true,
                    closeModalOnClick: true,
                    componentParameters: new Dictionary<string, object>()
                    {
                        { "PayNow", new Func<Task<List<PayInstallmentsResponse>>>(() => PayNow()) },
                        { "SelectedInstallments", _paymentPlans.Where(x => _selectedPaymentPlanIds.Contains(x.Id)) }
                    },
                    showCloseButton: false));

                // A null Result counts as false, so a modal closed without a result does not
                // reload the table.
                if (!result.Cancelled && (bool)(result.Result ?? false))
                {
                    await _tableMonitor.RunTask(Initialize());
                }
            }
            else
            {
                // Shown only if this is reached with nothing selected, because the button itself
                // is disabled in that case.
                _bannerService.Open(_localizer["No Payment Plans selected."], BannerVariant.Danger);
            }

            // The selection is replaced, not cleared in place. The list held by earlier closures
            // is therefore not emptied by this step.
            _selectedPaymentPlanIds = new List<int>();

            _isSubmitting = false;
        }

        /// <summary>
        /// Copies the full selected plan objects into session storage under "cardchange" and then
        /// navigates through the account payment extension with the same key. The target page is
        /// expected to read the plans back from storage. Unlike PromptPayNow, this method leaves
        /// the selection in place.
        /// </summary>
        private async Task ChangeCardToken()
        {
            _isSubmitting = true;

            if (_selectedPaymentPlanIds.Count != 0)
            {
                // The old entry is removed before the new list is written, so no earlier
                // card-change selection remains under the key.
                await _sessionStorage.RemoveItemAsync("cardchange");

                var items = _paymentPlans.Where(x => _selectedPaymentPlanIds.Contains(x.Id)).ToList();
                await _sessionStorage.SetItemAsync("cardchange", items);

                _navigationManager.NavigateToAccountPayment("cardchange");
            }
            else
            {
                _bannerService.Open(_localizer["No Payment Plans selected."], BannerVariant.Danger);
            }

            _isSubmitting = false;
        }

        /// <summary>
        /// A blank criterion matches everything. Status is compared by its enum name, so the
        /// request must carry a value such as "Overdue" to match. For example, MaskedCard empty
        /// with Status "Pending" keeps only pending plans on any card.
        /// </summary>
        private void FilterPaymentPlans(PaymentPlanFiltersRequest request)
        {
            var filteredPaymentPlans = _paymentPlans.Where(paymentPlan =>
                (string.IsNullOrWhiteSpace(request.MaskedCard) || paymentPlan.MaskedCardNumber == request.MaskedCard) &&
                (string.IsNullOrWhiteSpace(request.Status) || paymentPlan.Status.ToString() == request.Status)).ToList();

            _filteredPaymentPlanIds = filteredPaymentPlans.Select(x => x.Id).ToList();

            // The new filter result is first sliced at the current page offset.
            SetVisiblePlans();

            // When the current offset reaches past the filtered results, the pager is told to
            // reset. For example, 5 matches while on index 2 (offset 20) triggers it. So does 0
            // matches on index 0, because 0 <= 0.
            if (filteredPaymentPlans.Count <= _currentPage * _pageSize)
            {
                _pagination.ResetPagination();
            }
        }

        /// <summary>
        /// Builds one "date - plan: amount" line per selected plan, in the table's sort order, with
        /// the amount formatted by the culture provider.
        /// </summary>
        private List<string> GetPaymentPlanDescriptions()
        {
            return _paymentPlans
                .Where(p => _selectedPaymentPlanIds.Contains(p.Id))
                .Select(p => $"{p.DueDate.ToShortDateString()} - {p.PaymentPlan}: {_cultureProvider.FormatCurrency(p.Amount.Value)}")
                .ToList();
        }

        /// <summary>
        /// Detaches the LocationChanged handler added in OnInitializedAsync.
        /// </summary>
        public void Dispose()
        {
            _navigationManager.LocationChanged -= HandleLocationChanged;
        }

        #endregion
    }
}
#pragma warning restore 1591
