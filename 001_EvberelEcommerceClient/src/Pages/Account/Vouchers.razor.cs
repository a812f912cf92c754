/*
 * Shows the signed-in user's vouchers as either an active or a past list, paged in memory ten at a
 * time, with the chosen list and page taken from the URL query string. On initialisation the query
 * is applied, then the vouchers are loaded from persisted prerender state or from the voucher API
 * under the activity monitor. After that the page registers a persist callback and a location
 * handler. Changing the view navigates to a new query, and the location handler turns that query
 * back into the skip count and selected view before re-rendering. The render tree is built by
 * hand, and the helpers wrap their output in regions so each one can start its own sequence
 * numbers at zero.
 */
using System.Linq.Expressions;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.EvberelTable;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Helpers;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.SEOModule.Shared.Client;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Account;

[Authorize]
[SEOHint("Vouchers")]
[Layout(typeof(Shared.Layouts.AccountLayout))]
[Route("/account/overview/vouchers")]
public class Vouchers : ComponentBase, IDisposable
{
	[Inject] private ICultureProvider                      _cultureProvider    { get; set; } = null!;
	[Inject] private PersistentComponentState              _persistingState    { get; set; } = null!;
	[Inject] private NavigationManager                     _navigationManager  { get; set; } = null!;
	[Inject] private IAccountVoucherApi                    _voucherApi         { get; set; } = null!;
	[Inject] private IStringLocalizer<Vouchers>            _localizer          { get; set; } = null!;
	
	/// <summary>
	/// Used both to slice the loaded lists and as the page size passed to Pagination, so the two
	/// always agree.
	/// </summary>
	private const    int             _pageSize           = 10;
	/// <summary>
	/// Number of items skipped in the current list, derived from the page query: page 3 gives (3 -
	/// 1) * 10 = 20, showing items 21 to 30. Page 0 gives -10, which LINQ Skip treats as zero, so
	/// the first page is shown.
	/// </summary>
	private          int             _skip;
	private          VouchersView    _selectedView       = VouchersView.ActiveVouchers;
	/// <summary>
	/// Passed to ActivityStatusView, which chooses between the Loaded and Loading fragments while
	/// InitialisePage runs under RunTask.
	/// </summary>
	private readonly ActivityMonitor _activityMonitor    = new();

	private PersistingComponentStateSubscription? _persistingSubscription;
	private VouchersInfo?                         _allVouchers;
	/// <summary>
	/// Rebuilt on every access. A missing result or a missing list yields an empty list, which
	/// leads to the empty-list message rather than an exception.
	/// </summary>
	private List<ActiveVoucher>                   _activeVouchersInView   => _allVouchers?.ActiveVouchers?.Skip(_skip).Take(_pageSize).ToList() ?? new();
	private List<PastVoucher>                     _pastVouchersInView     => _allVouchers?.PastVouchers?.Skip(_skip).Take(_pageSize).ToList() ?? new();

	protected override async Task OnInitializedAsync()
	{
		// Apply the query string the page was opened with before the first render.
		HandleLocationChanged(this, new LocationChangedEventArgs(_navigationManager.Uri, false));
		// The query was applied just before this, so the skip and view are already set when
		// loading finishes.
		await _activityMonitor.RunTask(InitialisePage());
		// Registered after loading so that, when prerendered state is persisted, the loaded
		// vouchers are written and the interactive render can reuse them instead of calling the
		// API again.
		_persistingSubscription = _persistingState.RegisterOnPersisting(Persist);
		// Later navigations, from SelectView or elsewhere, arrive here. Dispose removes this
		// handler.
		_navigationManager.LocationChanged += HandleLocationChanged;
		
		await base.OnInitializedAsync();
	}

	private async Task InitialisePage()
	{
		// The key must match the one used in Persist, or the persisted data is never found and the
		// API is called again.
		if (_persistingState.TryTakeFromJson("AccountVouchers", out VouchersInfo? info))
			_allVouchers = info;
		else
		{
			var response = await _voucherApi.GetVouchers();

			// On failure the field stays null, so both views show their empty-list message.
			if (response.Success)
				_allVouchers = response.Result;
		}
	}

	private void SelectView(VouchersView selectedView)
	{
		// Picking the view already shown does nothing, so the current page is kept.
		if (_selectedView == selectedView)
			return;
			
		// Switching views always resets to page 1, because a page valid for one list may lie
		// beyond the end of the other. The fields themselves change only when
		// HandleLocationChanged reads the new URL.
		var query = new Dictionary<string, object?>
		{
			{"voucherType", selectedView.ToString()},
			{"page",        1}
		};

		_navigationManager.NavigateTo(_navigationManager.GetUriWithQueryParameters(query));
	}
	
	private void HandleLocationChanged(object? sender, LocationChangedEventArgs e)
	{
		// Reads the manager's current URI rather than the event arguments, which lets
		// OnInitializedAsync call this with synthetic arguments. A missing or unparsable parameter
		// leaves the existing field unchanged.
		var queryParams = QueryHelpers.ParseQuery(new Uri(_navigationManager.Uri).Query);

		if (queryParams.TryGetValue("page", out var strPage) && int.TryParse(strPage, out var page))
			_skip = (page - 1) * _pageSize;
		
		// Enum.TryParse also accepts numeric strings. A number matching neither view makes
		// RenderLoaded draw no list and no paging.
		if (queryParams.TryGetValue("voucherType", out var strVoucher) && Enum.TryParse(strVoucher, out VouchersView vouchersView))
			_selectedView = vouchersView;

		StateHasChanged();
	}
	
	private bool ShouldShowPaging()
	{
		// Paging appears only when there is more than one page: 11 vouchers exceed 10, but exactly
		// 10 do not. A null list makes the lifted comparison false.
		if (_selectedView == VouchersView.ActiveVouchers)
			return _allVouchers?.ActiveVouchers?.Count > _pageSize;
		
		if (_selectedView == VouchersView.PastVouchers)
			return _allVouchers?.PastVouchers?.Count > _pageSize;

		return false;
	}
	
	private int GetPagingTotalElements()
	{
		// Returns 0 while nothing has loaded. In practice paging is hidden then anyway, because
		// ShouldShowPaging returns false.
		if (_selectedView == VouchersView.ActiveVouchers)
			return _allVouchers?.ActiveVouchers?.Count ?? 0;
		
		if (_selectedView == VouchersView.PastVouchers)
			return _allVouchers?.PastVouchers?.Count ?? 0;

		return 0;
	}

	private string FormatVoucherUses(ActiveVoucher voucher)
	{
		var parts = new List<string>();

		// A count of -1 is shown as unlimited and 1 as single use; any other count goes through
		// the "{0} uses" text. A null count adds nothing.
		if (voucher.NumberOfRemainingUses.HasValue)
		{
			if (voucher.NumberOfRemainingUses.Value == -1)
				parts.Add(_localizer["Unlimited uses"]);
			else if (voucher.NumberOfRemainingUses.Value == 1)
				parts.Add(_localizer["Single use"]);
			else
				parts.Add(_localizer["{0} uses", voucher.NumberOfRemainingUses.Value]);
		}
		
		if (voucher.RemainingValue.HasValue)
			parts.Add(_cultureProvider.FormatCurrency(voucher.RemainingValue.Value));

		// With a count of 3 and a remaining value, the result is "3 uses, " followed by the
		// formatted amount. With both null, it is an empty string.
		return string.Join(", ", parts);
	}

	private Task Persist()
	{
		// Writes under the same key that InitialisePage reads, even when nothing was loaded.
		_persistingState.PersistAsJson("AccountVouchers", _allVouchers);
		return Task.CompletedTask;
	}

	/// <summary>
	/// Sequence numbers are fixed literals so the renderer can match frames between renders.
	/// Branches whose content varies are wrapped in regions in the helpers below.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<EvberelTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, _localizer["Vouchers"].Value)));
		builder.CloseComponent();

		builder.OpenComponent<SEORenderer>(3);
		builder.AddAttribute(4, "Scope", "Vouchers");
		builder.CloseComponent();

		builder.OpenElement(5, "div");
		builder.AddAttribute(6, "class", "bg-white panel p-4");
		builder.OpenElement(7, "div");
		builder.AddAttribute(8, "class", "container");

		builder.OpenElement(9, "h2");
		builder.AddContent(10, _localizer["Vouchers"].Value);
		builder.CloseElement();

		builder.OpenElement(11, "div");
		builder.AddAttribute(12, "class", "d-flex flex-row-reverse");
		builder.OpenComponent<ResponsiveRadioSelector<VouchersView>>(13);
		builder.AddAttribute(14, "Value", _selectedView);
		builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<VouchersView>(this, SelectView));
		builder.AddAttribute(16, "Label", _localizer["Show"].Value);
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenComponent<ActivityStatusView>(17);
		builder.AddAttribute(18, "Monitor", (IStateMonitor)_activityMonitor);
		builder.AddAttribute(19, "Loaded", (RenderFragment)RenderLoaded);
		builder.AddAttribute(20, "Loading", (RenderFragment)(loading =>
		{
			loading.OpenComponent<Loader>(21);
			loading.AddAttribute(22, "Message", _localizer["Loading your vouchers, please wait."].Value);
			loading.CloseComponent();
		}));
		builder.CloseComponent();

		builder.CloseElement();
		builder.CloseElement();
	}

	/// <summary>
	/// Each branch gets its own region, so the list renderers can reuse sequence numbers from 0
	/// without clashing with each other or with the paging component.
	/// </summary>
	private void RenderLoaded(RenderTreeBuilder builder)
	{
		if (_selectedView == VouchersView.ActiveVouchers)
		{
			builder.OpenRegion(0);
			RenderActiveVouchers(builder);
			builder.CloseRegion();
		}
		else if (_selectedView == VouchersView.PastVouchers)
		{
			builder.OpenRegion(1);
			RenderPastVouchers(builder);
			builder.CloseRegion();
		}

		if (ShouldShowPaging())
		{
			builder.OpenComponent<Pagination>(2);
			builder.AddAttribute(3, "PageSize", _pageSize);
			builder.AddAttribute(4, "TotalElements", GetPagingTotalElements());
			builder.CloseComponent();
		}
	}

	private void RenderActiveVouchers(RenderTreeBuilder builder)
	{
		// The check is on the current page slice. With 15 active vouchers and page 3 (skip 20),
		// the slice is empty and the message shows, while paging still appears because 15 exceeds
		// 10.
		if (!_activeVouchersInView.Any())
		{
			RenderEmptyMessage(builder, 0, "You currently have no active vouchers.");
			return;
		}

		builder.OpenComponent<EvberelTable<ActiveVoucher>>(1);
		// Sorting by issue date happens after the page is cut, so it orders only the ten vouchers
		// shown. The past list is not sorted.
		builder.AddAttribute(2, "Items", _activeVouchersInView.OrderByDescending(v => v.IssueDate));
		builder.AddAttribute(3, "DesktopContent", (RenderFragment)RenderActiveVoucherColumns);
		builder.AddAttribute(4, "MobileTemplate", (RenderFragment<ActiveVoucher>)(voucher => card => RenderActiveVoucherCard(card, voucher)));
		builder.CloseComponent();
	}

	private void RenderActiveVoucherColumns(RenderTreeBuilder builder)
	{
		AddColumn<ActiveVoucher>(builder, 0, i => i.Code);
		AddColumn<ActiveVoucher>(builder, 1, i => i.Description);
		// A MinValue issue date is treated as absent, so DateCell shows the localized "None".
		AddColumn<ActiveVoucher>(builder, 2, i => i.IssueDate,
			DateCell<ActiveVoucher>(v => v.IssueDate != DateTime.MinValue ? v.IssueDate : (DateTime?)null));

		builder.OpenComponent<EvberelTableColumn<ActiveVoucher>>(3);
		builder.AddAttribute(4, "Key", "remaining");
		builder.AddAttribute(5, "HeaderContent", (RenderFragment)(header => header.AddContent(6, _localizer["Remaining"].Value)));
		// This column has no For expression. It is identified by Key and has its own header,
		// because its text comes from FormatVoucherUses.
		builder.AddAttribute(7, "CellTemplate", (RenderFragment<ActiveVoucher>)(voucher => cell => cell.AddContent(8, FormatVoucherUses(voucher))));
		builder.CloseComponent();

		AddColumn<ActiveVoucher>(builder, 9, i => i.ValidFrom, DateCell<ActiveVoucher>(v => v.ValidFrom));
		AddColumn<ActiveVoucher>(builder, 10, i => i.ExpiryDate, DateCell<ActiveVoucher>(v => v.ExpiryDate));

		builder.OpenComponent<EvberelTableColumn<ActiveVoucher>>(11);
		builder.AddAttribute(12, "Key", "actions");
		builder.AddAttribute(13, "CellTemplate", (RenderFragment<ActiveVoucher>)(voucher => cell => RenderActiveVoucherActions(cell, voucher)));
		builder.CloseComponent();
	}

	private void RenderActiveVoucherActions(RenderTreeBuilder builder, ActiveVoucher voucher)
	{
		// A start date in the future replaces the buttons with a "Valid from" note. A null
		// StartDate makes the lifted comparison false, which is why the Value access inside is
		// reached only when a date exists.
		if (voucher.StartDate > DateTime.Now)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "mb-2 d-flex justify-content-center w-100");
			builder.OpenComponent<Text>(2);
			builder.AddAttribute(3, "DisableMargin", true);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(text =>
				text.AddContent(5, _localizer["Valid from {0}", voucher.StartDate!.Value.ToShortDateString()].Value)));
			builder.CloseComponent();
			builder.CloseElement();
			return;
		}

		// With neither action allowed, no wrapper div is emitted, leaving the cell empty.
		if (!voucher.CanTransfer && !voucher.CanRedeem)
			return;

		builder.OpenElement(6, "div");
		builder.AddAttribute(7, "class", "d-flex flex-column");

		// In the desktop cell Redeem comes first; the mobile card puts Transfer first.
		if (voucher.CanRedeem)
			RenderButton(builder, 8, "Redeem", "my-1 fw-bold", Variant.Primary, ButtonSize.Small);

		if (voucher.CanTransfer)
			RenderButton(builder, 9, "Transfer", "my-1 text-white", Variant.Secondary, ButtonSize.Small);

		builder.CloseElement();
	}

	private void RenderActiveVoucherCard(RenderTreeBuilder builder, ActiveVoucher voucher)
	{
		RenderCardHeader(builder, 0, voucher.Description, voucher.Code);

		builder.OpenElement(1, "div");
		builder.AddAttribute(2, "class", "card-text");

		if (voucher.IssueDate != DateTime.MinValue)
			RenderCardDetail(builder, 3, "Issued On", voucher.IssueDate.ToShortDateString());

		if (voucher.ValidFrom.HasValue)
			RenderCardDetail(builder, 4, "Valid From", voucher.ValidFrom.Value.ToShortDateString());

		RenderCardDetail(builder, 5, "Remaining", FormatVoucherUses(voucher));

		if (voucher.ExpiryDate.HasValue)
			RenderCardDetail(builder, 6, "Expiry Date", voucher.ExpiryDate.Value.ToShortDateString());

		// Unlike the desktop cell, a null StartDate fails this comparison, so the card shows no
		// buttons then. A future start date shows nothing here, where the desktop cell shows the
		// "Valid from" text.
		if (voucher.StartDate < DateTime.Now && (voucher.CanTransfer || voucher.CanRedeem))
		{
			builder.OpenElement(7, "div");
			builder.AddAttribute(8, "class", "d-flex justify-content-center mt-3 gap-2");

			if (voucher.CanTransfer)
				RenderButton(builder, 9, "Transfer", "w-100", Variant.Secondary);

			if (voucher.CanRedeem)
				RenderButton(builder, 10, "Redeem", "w-100");

			builder.CloseElement();
		}

		builder.CloseElement();
	}

	private void RenderPastVouchers(RenderTreeBuilder builder)
	{
		if (!_pastVouchersInView.Any())
		{
			RenderEmptyMessage(builder, 0, "You currently have no past vouchers.");
			return;
		}

		builder.OpenComponent<EvberelTable<PastVoucher>>(1);
		// Past vouchers keep the order in which they were loaded.
		builder.AddAttribute(2, "Items", _pastVouchersInView);
		builder.AddAttribute(3, "DesktopContent", (RenderFragment)RenderPastVoucherColumns);
		builder.AddAttribute(4, "MobileTemplate", (RenderFragment<PastVoucher>)(voucher => card => RenderPastVoucherCard(card, voucher)));
		builder.CloseComponent();
	}

	private void RenderPastVoucherColumns(RenderTreeBuilder builder)
	{
		AddColumn<PastVoucher>(builder, 0, i => i.Code);
		AddColumn<PastVoucher>(builder, 1, i => i.Description);
		AddColumn<PastVoucher>(builder, 2, i => i.IssueDate, DateCell<PastVoucher>(v => v.IssueDate));
		AddColumn<PastVoucher>(builder, 3, i => i.Status);
		AddColumn<PastVoucher>(builder, 4, i => i.EndDate, DateCell<PastVoucher>(v => v.EndDate));
	}

	private void RenderPastVoucherCard(RenderTreeBuilder builder, PastVoucher voucher)
	{
		RenderCardHeader(builder, 0, voucher.Description, voucher.Code);

		builder.OpenElement(1, "div");
		builder.AddAttribute(2, "class", "card-text");

		RenderCardDetail(builder, 3, "Status", voucher.Status);

		if (voucher.IssueDate.HasValue)
			RenderCardDetail(builder, 4, "Issue Date", voucher.IssueDate.Value.ToShortDateString());

		if (voucher.EndDate.HasValue)
			RenderCardDetail(builder, 5, "End Date", voucher.EndDate.Value.ToShortDateString());

		builder.CloseElement();
	}

	/// <summary>
	/// The region lets each caller supply a single sequence number while the inner frames keep
	/// their own fixed numbering.
	/// </summary>
	private void RenderEmptyMessage(RenderTreeBuilder builder, int sequence, string message)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex justify-content-center p-4");
		builder.AddContent(2, _localizer[message].Value);
		builder.CloseElement();
		builder.CloseRegion();
	}

	/// <summary>
	/// The For expression returns object, so value-type properties such as dates are boxed inside
	/// the expression. The optional template replaces the column's default cell content.
	/// </summary>
	private static void AddColumn<TItem>(RenderTreeBuilder builder, int sequence, Expression<Func<TItem, object>> field, RenderFragment<TItem>? cellTemplate = null)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<EvberelTableColumn<TItem>>(0);
		builder.AddAttribute(1, "For", field);

		if (cellTemplate != null)
			builder.AddAttribute(2, "CellTemplate", cellTemplate);

		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Produces a cell template that shows the short date, or the localized "None" when the
	/// selector returns null.
	/// </summary>
	private RenderFragment<TItem> DateCell<TItem>(Func<TItem, DateTime?> getDate) => item => cell =>
	{
		var date = getDate(item);
		cell.AddContent(0, date.HasValue ? date.Value.ToShortDateString() : _localizer["None"].Value);
	};

	/// <summary>
	/// Static because nothing here is localized: the description and code are rendered as given.
	/// </summary>
	private static void RenderCardHeader(RenderTreeBuilder builder, int sequence, object? description, object? code)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-4");

		builder.OpenElement(2, "h5");
		builder.AddAttribute(3, "class", "card-title mb-0");
		builder.AddContent(4, description);
		builder.CloseElement();

		builder.OpenElement(5, "div");
		builder.AddAttribute(6, "class", "badge py-2 px-3 bg-light evberel-text--primary");
		builder.AddContent(7, code);
		builder.CloseElement();

		builder.CloseElement();
		builder.CloseRegion();
	}

	/// <summary>
	/// Only the label goes through the localizer; the value is rendered unchanged.
	/// </summary>
	private void RenderCardDetail(RenderTreeBuilder builder, int sequence, string label, object? value)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "mb-2");

		builder.OpenElement(2, "p");
		builder.AddAttribute(3, "class", "m-0 fw-bold");
		builder.AddContent(4, _localizer[label].Value);
		builder.CloseElement();

		builder.OpenElement(5, "span");
		builder.AddContent(6, value);
		builder.CloseElement();

		builder.CloseElement();
		builder.CloseRegion();
	}

	/// <summary>
	/// Variant and Size are added only when supplied, so otherwise the Button component's own
	/// defaults apply. The label is localized.
	/// </summary>
	private void RenderButton(RenderTreeBuilder builder, int sequence, string label, string cssClass, Variant? variant = null, ButtonSize? size = null)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<Button>(0);

		if (variant.HasValue)
			builder.AddAttribute(1, "Variant", variant.Value);

		if (size.HasValue)
			builder.AddAttribute(2, "Size", size.Value);

		builder.AddAttribute(3, "CssClass", cssClass);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, _localizer[label].Value)));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Unhooking the handler stops navigation events from reaching, and re-rendering, a page that
	/// has been disposed.
	/// </summary>
	public void Dispose()
	{
		_navigationManager.LocationChanged -= HandleLocationChanged;
		_persistingSubscription?.Dispose();
	}
}
