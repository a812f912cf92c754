/*
 * Renders an order's activity panel: a header with an optional localized title and an optional
 * refresh icon button, then a column holding either LoadingActions skeletons or the activities as
 * OrderActivity components, newest first. IsLoading picks which of the two is drawn. A refresh
 * click is forwarded to the parent through OnRefreshClicked, and IsReloading only changes the
 * icon's class. The component keeps no state beyond its parameters.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Pages.GuestServices.Orders.Components;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Components;

public class OrderActivities : ComponentBase
{
	/// <summary>
	/// Number of skeleton rows RenderLoading draws; the loop reuses the same sequence numbers for
	/// every row.
	/// </summary>
	private const int LoadingPlaceholderCount = 10;

	/// <summary>
	/// SVG path for the refresh icon, handed to IconButton as its Markup.
	/// </summary>
	private const string RefreshIconMarkup =
		"<path fill=\"currentColor\" d=\"M2 12a9 9 0 0 0 9 9c2.39 0 4.68-.94 6.4-2.6l-1.5-1.5A6.706 6.706 0 0 1 11 19c-6.24 0-9.36-7.54-4.95-11.95C10.46 2.64 18 5.77 18 12h-3l4 4h.1l3.9-4h-3a9 9 0 0 0-18 0Z\"/>";

	#region Parameters

	[Parameter]
	public List<OrderActivityInfo> Activities { get; set; } = new List<OrderActivityInfo>();
	[Parameter]
	public bool HideTitle { get; set; }

	[Parameter]
	public bool IsLoading { get; set; }

	[Parameter]
	public bool HideReload { get; set; }

	[Parameter]
	public EventCallback OnRefreshClicked { get; set; }

	[Parameter]
	public bool IsReloading { get; set; }

	#endregion
	#region Inject

	[Inject]
	private IStringLocalizer<OrderActivities> _localizer { get; set; }

	#endregion

	#region Render

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "bg-white h-100 w-100 p-2 p-xl-4");

		RenderHeader(builder, 2);

		builder.OpenElement(3, "div");
		builder.AddAttribute(4, "class", "d-flex flex-column align-items-start gap-2 flex-grow-1 actions-container");
		// Loading and loaded content use different outer sequences (5 and 6), so switching between
		// them replaces the region instead of diffing skeletons against activities.
		if (IsLoading)
		{
			RenderLoading(builder, 5);
		}
		else
		{
			RenderActivities(builder, 6);
		}
		builder.CloseElement();

		builder.CloseElement();
	}

	private void RenderHeader(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex justify-content-between w-100 align-items-center");

		if (!HideTitle)
		{
			string title = _localizer["Activities"];
			builder.OpenComponent<Text>(2);
			builder.AddAttribute(3, "Typography", Typography.H3);
			builder.AddAttribute(4, "Class", "evberel-text--primary");
			builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, title)));
			builder.CloseComponent();
		}

		if (!HideReload)
		{
			builder.OpenComponent<IconButton>(6);
			// While IsReloading is true the icon gets the icon-rotate class; otherwise the class
			// is empty.
			builder.AddAttribute(7, "IconClass", IsReloading ? "icon-rotate" : "");
			builder.AddAttribute(8, "Markup", RefreshIconMarkup);
			// Wraps the parent's callback so the button's mouse click is forwarded without its
			// event arguments.
			builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnRefreshClicked));
			builder.CloseComponent();
		}

		builder.CloseElement();
		builder.CloseRegion();
	}

	private static void RenderLoading(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "loading-container");
		for (int i = 0; i < LoadingPlaceholderCount; i++)
		{
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "loading-action");
			builder.OpenComponent<LoadingActions>(4);
			builder.CloseComponent();
			builder.CloseElement();
		}
		builder.CloseElement();
		builder.CloseRegion();
	}

	private void RenderActivities(RenderTreeBuilder builder, int sequence)
	{
		// Sorts a copy by TimeStamp, newest first, leaving Activities itself in the order given;
		// for activities at 09:00 and 10:00, the 10:00 one comes first.
		var orderedActivities = Activities.OrderByDescending(a => a.TimeStamp).ToList();

		builder.OpenRegion(sequence);
		foreach (var activity in orderedActivities)
		{
			builder.OpenComponent<OrderActivity>(0);
			// Flags the activity whose Id equals the newest one's, and any other with that same
			// Id; for an empty list the loop body never runs, so index 0 is never read.
			builder.AddAttribute(1, "IsFirstAction", activity.Id == orderedActivities[0].Id);
			builder.AddAttribute(2, "Activity", activity);
			builder.CloseComponent();
		}
		builder.CloseRegion();
	}

	#endregion
}
