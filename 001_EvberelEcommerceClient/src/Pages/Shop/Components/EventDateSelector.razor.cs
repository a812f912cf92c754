/*
 * Lets the user pick a date from a strip of day cards centred on _rangeFocusDate, or from a native
 * date input. Arrow buttons move the strip by one full width. The strip width depends on two
 * MediaQuery breakpoints and on _extends, which a JS module sets once trailing content overflows
 * the cards. Clicking a card raises OnDateChanged. Using the input or the arrows runs through
 * HandleVisibleRangeChanged, which also raises OnDateRangeChanged. The JS module is imported and
 * resize events are subscribed on initialisation, and Dispose removes the subscription.
 */
using System.Globalization;
using BlazorPro.BlazorSize;
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class EventDateSelector : ComponentBase, IDisposable
{
	private bool _extends = false;
	private bool _isMedium = false;
	private bool _isSmall = false;

	public ElementReference _dateInputRef;
	public ElementReference _weekCardsRef;
	public DateTime? _rangeFocusDate { get; set; }

	[Parameter]
	public DateTime? SelectedDate { get; set; } = DateTime.Today;
	[Parameter]
	public DateTime EarliestSelectableDate { get; set; } = DateTime.Today;
	[Parameter]
	public EventCallback<DateTime> OnDateChanged { get; set; }
	[Parameter]
	public EventCallback<DateTime> OnDateRangeChanged { get; set; }
	[Parameter]
	public Func<DateTime, bool> IsDisabledFunc { get; set; } = (DateTime date) => false;
	[Parameter]
	public string DisabledMessage { get; set; } = string.Empty;
	[Parameter]
	public bool? Loading { get; set; } = false;
	[Parameter]
	public RenderFragment<(DateTime, bool)>? DayTrailingContent { get; set; }
	/// <summary>
	/// Reads assume SelectedDate has a value, which holds because the input is rendered only then.
	/// Writes go through HandleDatePickerDateChanged, so a picked date is clamped and recentres the
	/// strip.
	/// </summary>
	private DateTime _boundSelectedDate
	{
		get => SelectedDate!.Value;
		set => HandleDatePickerDateChanged(value);
	}
	/// <summary>
	/// Half-width of the strip is 1 on small screens, 2 on medium and 3 otherwise, minus one (never
	/// below 1) once _extends is set. The strip shows 2 × this + 1 days: 3, 5 or 7 cards, or 3, 3
	/// or 5 when extended.
	/// </summary>
	private int _rangeFocusVariance
	{
		get
		{
			int modifier = _isSmall ? 1 : _isMedium ? 2 : 3;
			if (_extends)
			{
				modifier = Math.Max(modifier - 1, 1);
			}

			return modifier;
		}
	}
	/// <summary>
	/// Paging by a full strip width makes pages meet without overlap: with variance 3 and focus on
	/// day 10 the cards show days 7–13, and the next page centres on day 17, showing 14–20.
	/// </summary>
	private int _incrementByDays => _rangeFocusVariance * 2 + 1;
	private int _decrementByDays => (_rangeFocusVariance * 2 + 1) * -1;
	/// <summary>
	/// The back arrow checks the new focus date, not the new first card, against
	/// EarliestSelectableDate; the forward arrow stops at three years after today.
	/// </summary>
	private bool _canDecrementDateRange => _rangeFocusDate is not null && _rangeFocusDate.Value.AddDays(_decrementByDays) >= EarliestSelectableDate;
	private bool _canIncrementDateRange => _rangeFocusDate is not null && _rangeFocusDate.Value.AddDays(_incrementByDays) <= DateTime.Today.AddYears(3);

	[Inject]
	private IResizeListener _resizeListener { get; set; } = null!;
	[Inject]
	private IJSRuntime _jsRuntime { get; set; } = null!;

	private Microsoft.JSInterop.IJSInProcessObjectReference? _module;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (SelectedDate is not null)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "event-date-selector");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "date-picker-container");
			builder.OpenElement(4, "input");
			builder.AddAttribute(5, "type", "date");
			builder.AddAttribute(6, "min", EarliestSelectableDate.ToString("yyyy-MM-dd"));
			builder.AddAttribute(7, "max", EarliestSelectableDate.AddYears(3).ToString("yyyy-MM-dd"));
			builder.AddAttribute(8, "value", BindConverter.FormatValue(_boundSelectedDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
			// The yyyy-MM-dd invariant format matches an HTML date input's value.
			// SetUpdatesAttributeName marks this handler as updating value, as @bind does.
			builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => _boundSelectedDate = value, _boundSelectedDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
			builder.SetUpdatesAttributeName("value");
			builder.AddElementReferenceCapture(10, reference => _dateInputRef = reference);
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(11, "div");
			builder.AddAttribute(12, "class", "week-cards");
			builder.AddElementReferenceCapture(13, reference => _weekCardsRef = reference);

			builder.OpenComponent<IconButton>(14);
			builder.AddAttribute(15, "IconClass", "mt-3");
			builder.AddAttribute(16, "Markup", "<path fill=\"currentColor\" d=\"M16.88 5.88 15 4l-8 8 8 8 1.88-1.88L10.773 12l6.107-6.12Z\"/>");
			builder.AddAttribute(17, "Size", 24);
			builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDecrementDateRange));
			builder.AddAttribute(19, "Disabled", !_canDecrementDateRange);
			builder.CloseComponent();

			builder.OpenElement(20, "div");
			builder.AddAttribute(21, "class", "week-cards-container");
			for (int offset = _rangeFocusVariance * -1; offset < _rangeFocusVariance + 1; offset++)
			{
				var currentDay = _rangeFocusDate?.AddDays(offset) ?? DateTime.Today;
				builder.OpenComponent<EventDayCard>(22);
				builder.AddAttribute(23, "Date", currentDay);
				builder.AddAttribute(24, "Active", SelectedDate.Value.Date.Equals(currentDay.Date));
				builder.AddAttribute(25, "OnClick", EventCallback.Factory.Create(this, () => HandleDaySelected(currentDay)));
				builder.AddAttribute(26, "Loading", Loading.GetValueOrDefault());
				builder.AddAttribute(27, "DisabledMessage", DisabledMessage);
				builder.AddAttribute(28, "Disabled", currentDay.Date < EarliestSelectableDate || IsDisabledFunc(currentDay));
				builder.AddAttribute(29, "TrailingContent", DayTrailingContent);
				builder.CloseComponent();
			}
			builder.CloseElement();

			builder.OpenComponent<IconButton>(30);
			builder.AddAttribute(31, "IconClass", "mt-3");
			builder.AddAttribute(32, "Markup", "<path fill=\"currentColor\" d=\"M7 18.12 8.88 20l8-8-8-8L7 5.88 13.107 12 7 18.12Z\"/>");
			builder.AddAttribute(33, "Size", 24);
			builder.AddAttribute(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleIncrementDateRange));
			builder.AddAttribute(35, "Disabled", !_canIncrementDateRange);
			builder.CloseComponent();

			builder.CloseElement();
			builder.CloseElement();
		}

		// These render even without a selected date, so _isMedium and _isSmall stay current; each
		// change re-renders and resizes the strip.
		builder.OpenComponent<MediaQuery>(36);
		builder.AddAttribute(37, "Media", Breakpoints.OnlyMedium);
		builder.AddAttribute(38, "Matches", _isMedium);
		builder.AddAttribute(39, "MatchesChanged", EventCallback.Factory.Create<bool>(this, value => _isMedium = value));
		builder.CloseComponent();

		builder.OpenComponent<MediaQuery>(40);
		builder.AddAttribute(41, "Media", "(max-width: 767.98px)");
		builder.AddAttribute(42, "Matches", _isSmall);
		builder.AddAttribute(43, "MatchesChanged", EventCallback.Factory.Create<bool>(this, value => _isSmall = value));
		builder.CloseComponent();
	}

	protected override async Task OnInitializedAsync()
	{
		_resizeListener.OnResized += OnResize;

		_module = await _jsRuntime.InvokeAsync<Microsoft.JSInterop.IJSInProcessObjectReference>("import", "./Pages/Shop/Components/EventDateSelector.razor.js");

		await base.OnInitializedAsync();
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		// The overflow check must wait for the first render, because _weekCardsRef is only
		// captured once the element exists.
		if (firstRender)
		{
			await CheckTrailingContentExtendsParentBounds();
		}
	}

	protected override Task OnParametersSetAsync()
	{
		if (SelectedDate is not null)
		{
			// The focus date is copied from SelectedDate only once; later SelectedDate changes
			// from the parent do not move the strip.
			if (_rangeFocusDate is null)
			{
				_rangeFocusDate = SelectedDate.Value;
			}
		}

		return base.OnParametersSetAsync();
	}

	/// <returns>The new value of _extends</returns>
	private async Task<bool> CheckTrailingContentExtendsParentBounds()
	{
		// With no trailing content or no module there is nothing to measure. Once overflow is
		// found, _extends stays true, so the strip never widens again.
		if (DayTrailingContent is null || _module is null || _extends)
		{
			return _extends;
		}

		var extends = await _module.InvokeAsync<bool>("trailingContentExtendsParentBounds", _weekCardsRef);
		if (extends && !_extends)
		{
			_extends = extends;
			// InvokeAsync runs the re-render on the renderer's context, which is needed when this
			// call comes from the resize event.
			await InvokeAsync(StateHasChanged);
		}
		return _extends;
	}

	private async void OnResize(object? sender, BrowserWindowSize e)
	{
		await CheckTrailingContentExtendsParentBounds();
	}

	private async Task OpenDatePicker()
	{
		if (_module is not null)
		{
			await _module.InvokeVoidAsync("openDatePicker", _dateInputRef);
		}
	}

	private async Task CloseDatePicker()
	{
		if (_module is not null)
		{
			await _module.InvokeVoidAsync("closeDatePicker", _dateInputRef);
		}
	}

	private void HandleDaySelected(DateTime selectedDay)
	{
		SelectedDate = selectedDay;
		OnDateChanged.InvokeAsync(selectedDay);
	}

	private async Task HandleDatePickerDateChanged(DateTime selectedDate)
	{
		// A date on or before EarliestSelectableDate becomes EarliestSelectableDate.
		var date = selectedDate > EarliestSelectableDate ? selectedDate : EarliestSelectableDate;

		_rangeFocusDate = date;
		SelectedDate = date;

		// OnDateChanged is raised here and again inside HandleVisibleRangeChanged with the same
		// date; the picker closes last.
		await OnDateChanged.InvokeAsync(date);
		await HandleVisibleRangeChanged();
		await CloseDatePicker();
	}

	private async Task HandleIncrementDateRange()
	{
		if (_rangeFocusDate is not null)
		{
			_rangeFocusDate = _rangeFocusDate.Value.AddDays(_incrementByDays);
			await HandleVisibleRangeChanged();
		}
	}

	private async Task HandleDecrementDateRange()
	{
		if (_rangeFocusDate is not null)
		{
			_rangeFocusDate = _rangeFocusDate.Value.AddDays(_decrementByDays);
			await HandleVisibleRangeChanged();
		}
	}

	/// <summary>
	/// Paging leaves SelectedDate unchanged but reports the focus date through OnDateChanged.
	/// OnDateRangeChanged gets the first visible day, so focus day 17 with variance 3 gives day 14.
	/// Overflow is then rechecked, because new trailing content may now be shown.
	/// </summary>
	private async Task HandleVisibleRangeChanged()
	{
		if (_rangeFocusDate is not null)
		{
			var rangeStartDate = _rangeFocusDate.Value.AddDays(_rangeFocusVariance * -1);
			await OnDateChanged.InvokeAsync(_rangeFocusDate.Value);
			await OnDateRangeChanged.InvokeAsync(rangeStartDate);
			await CheckTrailingContentExtendsParentBounds();
		}
	}

	public void Dispose()
	{
		// Unsubscribing stops the listener from calling OnResize after the component is gone.
		_resizeListener.OnResized -= OnResize;
	}
}
