/*
 * Renders one selectable day as a button showing an upper-case three-letter weekday and the day
 * number. Optional TrailingContent follows the button and receives the date and the Disabled flag.
 * Clicks are forwarded unchanged through OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class EventDayCard : ComponentBase
{
	[Parameter]
	public RenderFragment<(DateTime, bool)>? TrailingContent { get; set; }
	[Parameter]
	public DateTime Date { get; set; }
	[Parameter]
	public bool Active { get; set; }
	[Parameter]
	public bool Disabled { get; set; }
	[Parameter]
	public EventCallback OnClick { get; set; }
	[Parameter]
	public string DisabledMessage { get; set; } = string.Empty;
	[Parameter]
	public bool Loading { get; set; }

	private string _cssClass => Active ? "day-selector__item--active" : string.Empty;
	/// <summary>
	/// Disabled styling is hidden while Loading so only the loading style shows, though the button
	/// stays disabled in both states.
	/// </summary>
	private string _disabledClass => Disabled && !Loading ? "day-selector__item--disabled" : string.Empty;
	private string _dateTextClass => Active ? "day-selector__text--active" : string.Empty;
	private string _disabledNumberClass => Disabled && !Loading ? "day-selector__number--disabled" : string.Empty;
	private string _loadingClass => Loading ? "day-selector__item--loading" : string.Empty;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex flex-column day-selector-item-container");

		builder.OpenElement(2, "button");
		builder.AddAttribute(3, "class", $"d-flex flex-column day-selector__item {_loadingClass} {_cssClass} {_disabledClass}");
		builder.AddAttribute(4, "title", Disabled ? DisabledMessage : string.Empty);
		builder.AddAttribute(5, "disabled", Disabled || Loading);
		builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));

		builder.OpenElement(7, "div");
		builder.AddAttribute(8, "class", "text-center");
		builder.OpenElement(9, "div");
		builder.AddAttribute(10, "class", $"day-selector__text {_dateTextClass}");
		// This uses the enum name, not a culture-formatted name, so a Wednesday shows WED in any
		// culture.
		builder.AddContent(11, Date.DayOfWeek.ToString().ToUpper().Substring(0, 3));
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(12, "div");
		builder.AddAttribute(13, "class", $"day-selector__number {_disabledNumberClass} text-center");
		builder.AddContent(14, Date.Day);
		builder.CloseElement();

		builder.CloseElement();

		if (TrailingContent is not null)
		{
			// The trailing content sits outside the button, so it is not disabled with it. It
			// still receives Disabled while Loading hides the disabled look.
			builder.AddContent(15, TrailingContent((Date, Disabled)));
		}

		builder.CloseElement();
	}
}
