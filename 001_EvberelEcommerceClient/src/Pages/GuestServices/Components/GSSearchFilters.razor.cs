/*
 * Renders the guest-services order search panel: a heading, then an EditForm over the caller's
 * FilterRequest holding an order-reference box, a placed-date picker, channel and status chip
 * selectors, a free-text name box and a Clear button. Text and chip changes are handed straight to
 * the parent through event callbacks. The date is also kept here in _filterDate and written into
 * FilterRequest by this component. OnInitializedAsync builds the EditContext and seeds the date
 * from FilterRequest, so FilterRequest must be set before the component initializes.
 */
using System.Linq.Expressions;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Components;

public class GSSearchFilters : ComponentBase
{
	/// <summary>
	/// Style block emitted ahead of the panel; it sets the chip selectors marked with
	/// ChipSelectClass to a fixed 44px height with no vertical padding.
	/// </summary>
	private const string FilterStyles =
		"<style>\r\n    .chip-multi-select-override {\r\n        --chip-multi-select-height: 44px !important;\r\n        --chip-multi-select-padding-y: 0px !important;\r\n    }\r\n</style>\r\n\r\n";

	private const string FilterClass = "gs-filters__filter";
	private const string ChipSelectClass = "chip-multi-select-override";

	#region Properties

	[Parameter]
	public GuestServicesOrderFilterRequest FilterRequest { get; set; }

	[Parameter]
	public Dictionary<int, string> Statuses { get; set; }

	[Parameter]
	public Dictionary<int, string> Channels { get; set; }

	[Parameter]
	public List<int> SelectedChannels { get; set; }

	[Parameter]
	public List<int> SelectedStatuses { get; set; }

	[Parameter]
	public EventCallback<List<int>> OnUpdateChannels { get; set; }

	[Parameter]
	public EventCallback<List<int>> OnUpdateStatuses { get; set; }

	[Parameter]
	public EventCallback<string> OnUpdateSearchTerm { get; set; }
	#endregion

	[Parameter]
	public EventCallback<string> OnUpdateOrderReference { get; set; }

	[Parameter]
	public EventCallback<DateOnly?> OnUpdatePlacedDate { get; set; }

	[Parameter]
	public EventCallback OnClearFilters { get; set; }

	#region Inject

	[Inject]
	private IStringLocalizer<GSSearchFilters> _localizer { get; set; }
	#endregion

	#region Properties
	/// <summary>
	/// Built once in OnInitializedAsync; if the parent later passes a different FilterRequest
	/// instance, this context still tracks the first one.
	/// </summary>
	private EditContext _editContext { get; set; }

	/// <summary>
	/// DateTime mirror of FilterRequest.OrderPlacedDate, needed because the picker binds DateTime?
	/// while the request takes a date-only value; DateChanged and ClearFilters keep the two in
	/// step.
	/// </summary>
	DateTime? _filterDate { get; set; }
	#endregion

	#region Render

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.AddMarkupContent(0, FilterStyles);
		builder.OpenElement(1, "div");
		builder.AddAttribute(2, "class", "d-flex gap-2 flex-column ");

		builder.OpenComponent<Text>(3);
		builder.AddAttribute(4, "Typography", Typography.H4);
		builder.AddAttribute(5, "ChildContent", TextContent(_localizer["Search"]));
		builder.CloseComponent();

		builder.OpenElement(6, "div");
		builder.AddAttribute(7, "class", "flex-grow-1 p-2 gs-filters__container");
		builder.OpenComponent<EditForm>(8);
		builder.AddAttribute(9, "EditContext", _editContext);
		// EditForm passes its EditContext into ChildContent; the argument is ignored and the
		// RenderFilters method is returned as the fragment, so every filter renders inside the
		// form.
		builder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => RenderFilters));
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();
	}

	private void RenderFilters(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex w-100 gap-2 align-items-center flex-wrap flex-lg-nowrap");

		// The order reference passes 500 as DebounceTime, whereas the free-text name box below
		// passes null and so gets no DebounceTime attribute at all.
		RenderTextFilter(builder, 2, FilterRequest.OrderReference, () => FilterRequest.OrderReference,
			OnUpdateOrderReference, _localizer["Order Reference"], 500);

		RenderDateFilter(builder, 3);

		RenderChipFilter(builder, 4, FilterClass + " align-self-center", _localizer["Channel"],
			Channels, SelectedChannels, OnUpdateChannels);

		RenderTextFilter(builder, 5, FilterRequest.FreeformSearchField, () => FilterRequest.FreeformSearchField,
			OnUpdateSearchTerm, _localizer["First Name Last Name"], null);

		RenderChipFilter(builder, 6, FilterClass, _localizer["Status"],
			Statuses, SelectedStatuses, OnUpdateStatuses);

		builder.OpenElement(7, "div");
		builder.OpenComponent<Button>(8);
		builder.AddAttribute(9, "CssClass", "py-2");
		// Clear goes through ClearFilters rather than straight to OnClearFilters, because the date
		// held in this component must be reset as well.
		builder.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilters));
		builder.AddAttribute(11, "ChildContent", TextContent(_localizer["Clear"]));
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();
	}

	private void RenderTextFilter(RenderTreeBuilder builder, int sequence, string value,
		Expression<Func<string>> valueExpression, EventCallback<string> callback, string placeholder, int? debounceTime)
	{
		// A region gives each helper its own sequence numbering, so the numbers used inside cannot
		// collide with the caller's, and the same helper can be called twice with different outer
		// sequences.
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", FilterClass);
		builder.OpenComponent<TextInput>(2);
		builder.AddAttribute(3, "HideValidationMessage", true);
		// DebounceTime is added only when a value is given; sequence 4 is simply skipped
		// otherwise, which keeps the later numbers fixed.
		if (debounceTime.HasValue)
		{
			builder.AddAttribute(4, "DebounceTime", debounceTime.Value);
		}
		// The parent callback is wired to both key-up and ValueChanged; this component never
		// writes the typed text into FilterRequest itself.
		builder.AddAttribute(5, "OnKeyUpCallback", callback);
		builder.AddAttribute(6, "Value", value);
		builder.AddAttribute(7, "ValueChanged", callback);
		builder.AddAttribute(8, "Placeholder", placeholder);
		// ValueExpression identifies the bound field to the EditContext, and ValidateFor reuses
		// the same expression.
		builder.AddAttribute(9, "ValueExpression", valueExpression);
		builder.AddAttribute(10, "ValidateFor", valueExpression);
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseRegion();
	}

	private void RenderDateFilter(RenderTreeBuilder builder, int sequence)
	{
		// Points at _filterDate rather than FilterRequest, since the picker works in DateTime?.
		Expression<Func<DateTime?>> dateExpression = () => _filterDate;

		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", FilterClass);
		builder.OpenComponent<DateInputCulture>(2);
		builder.AddAttribute(3, "HideValidationMessage", true);
		builder.AddAttribute(4, "Value", _filterDate);
		builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, DateChanged));
		builder.AddAttribute(6, "ValueExpression", dateExpression);
		builder.AddAttribute(7, "ValidateFor", dateExpression);
		// Both bounds are recomputed on each render from the current time: the range runs from
		// 3650 days before now up to now, so no future date can be picked.
		builder.AddAttribute(8, "MaxDate", (DateTime?)DateTime.Now);
		builder.AddAttribute(9, "MinDate", (DateTime?)(DateTime.Now - TimeSpan.FromDays(3650)));
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseRegion();
	}

	private void RenderChipFilter(RenderTreeBuilder builder, int sequence, string containerClass, string placeholder,
		Dictionary<int, string> items, List<int> selectedItems, EventCallback<List<int>> selectedItemsChanged)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", containerClass);
		builder.OpenComponent<ChipMultiSelect>(2);
		builder.AddAttribute(3, "Class", ChipSelectClass);
		builder.AddAttribute(4, "PlaceholderText", placeholder);
		builder.AddAttribute(5, "Items", items);
		builder.AddAttribute(6, "SelectedItems", selectedItems);
		builder.AddAttribute(7, "SelectedItemsChanged", selectedItemsChanged);
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseRegion();
	}

	/// <summary>
	/// Wraps plain text as a RenderFragment for components that take ChildContent.
	/// </summary>
	private static RenderFragment TextContent(string text) => builder => builder.AddContent(0, text);

	#endregion

	#region Methods

	protected override Task OnInitializedAsync()
	{
		// Both lines dereference FilterRequest, so it must be non-null here.
		_editContext = new EditContext(FilterRequest);
		// Seeds the picker at midnight (TimeOnly.MinValue) of the stored date.
		_filterDate = FilterRequest.OrderPlacedDate.ToDateTime(TimeOnly.MinValue);
		return base.OnInitializedAsync();
	}

	/// <summary>
	/// The parent's clear handler runs first; OrderPlacedDate is nulled only after it returns, so
	/// the parent still sees the old date during that callback.
	/// </summary>
	private async Task ClearFilters()
	{
		await OnClearFilters.InvokeAsync();
		FilterRequest.OrderPlacedDate = null;
		_filterDate = null;
	}

	#endregion
	/// <summary>
	/// Updates the local mirror and FilterRequest before notifying the parent with the date-only
	/// value.
	/// </summary>
	private void DateChanged(DateTime? date)
	{
		_filterDate = date;
		FilterRequest.OrderPlacedDate = date.ToDateOnly();
		OnUpdatePlacedDate.InvokeAsync(date.ToDateOnly());
	}
}
