/*
 * Renders the header row of an event selection accordion panel from the parameters declared in the
 * partial class. The row holds an optional check icon, the product name, the chosen event's date
 * and time, and an optional expand toggle. The header class and its check icon both switch on when
 * HasSelection or ShowAsSelected is set. The date and time block appears only for HasSelection, so
 * ShowAsSelected alone marks a header completed without details. Nothing is stored between
 * renders; every frame is rebuilt from the current parameter values.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components
{
	public partial class EventSelectorAccordionHeader : ComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
			// Each integer passed to the builder is a fixed sequence number for that frame, which
			// lets the renderer match frames between renders, so the numbers stay constant rather
			// than computed.
			__builder.OpenElement(0, "div");
			// cssClass is empty unless the header is completed, so an incomplete header carries a
			// trailing space in its class value.
			__builder.AddAttribute(1, "class", "event-selector-accordion-header " + cssClass);
			__builder.AddAttribute(2, "b-8cuas2ud29");

			// Same condition as cssClass, so the check icon appears exactly when the completed
			// class does.
			if (HasSelection || ShowAsSelected)
			{
				__builder.OpenComponent<Icon>(3);
				__builder.AddAttribute(4, "Size", 26);
				__builder.AddAttribute(5, "Markup", "<path fill=\"currentColor\" d=\"M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z\"/>\r\n  <path fill=\"currentColor\" d=\"M10.929 15 7 11.641l1.108-.954 2.82 2.412L16.893 8 18 8.954\"/>");
				__builder.CloseComponent();
			}

			__builder.OpenElement(6, "div");
			__builder.AddAttribute(7, "class", "event-description");
			__builder.AddAttribute(8, "b-8cuas2ud29");

			__builder.OpenComponent<Text>(9);
			__builder.AddAttribute(10, "DisableMargin", true);
			__builder.AddAttribute(11, "Typography", Typography.ButtonLarge);
			__builder.AddAttribute(12, "ChildContent", (RenderFragment)(__builder2
				=> { __builder2.AddContent(13, ProductName); }));
			__builder.CloseComponent();

			// Only HasSelection shows the date and time; a header with ShowAsSelected but no
			// selection gets the icon and name only.
			if (HasSelection)
			{
				__builder.OpenElement(14, "div");
				__builder.AddAttribute(15, "class", "event-details");
				__builder.AddAttribute(16, "b-8cuas2ud29");

				__builder.OpenElement(17, "div");
				__builder.AddAttribute(18, "class", "event-date");
				__builder.AddAttribute(19, "b-8cuas2ud29");
				__builder.OpenComponent<Icon>(20);
				__builder.AddAttribute(21, "Markup", "<path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 6.746a1.5 1.5 0 0 1 1.5-1.5h15.42a1.5 1.5 0 0 1 1.5 1.5v12.963a1.5 1.5 0 0 1-1.5 1.5H4.29a1.5 1.5 0 0 1-1.5-1.5V6.746Z\" clip-rule=\"evenodd\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 10.158h18.42M7.702 7.088V2.79m8.596 4.298V2.79M6.781 13.227a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614M12 13.227a.307.307 0 1 0 0 .615.307.307 0 0 0 0-.615m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m5.219-4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614\"/>");
				__builder.CloseComponent();

				__builder.AddMarkupContent(22, "\r\n                    ");
				__builder.OpenComponent<Text>(23);
				__builder.AddAttribute(24, "DisableMargin", true);
				__builder.AddAttribute(25, "Typography", Typography.ButtonExtraSmall);

				__builder.AddAttribute(26, "ChildContent", (RenderFragment)(__builder2 => {
					// A null StartTime gives null content, so the Text renders with no date
					// instead of throwing.
					__builder2.AddContent(27, StartTime?.ToShortDateString());
				}));
				__builder.CloseComponent();
				__builder.CloseElement();

				if (ShowTime)
				{
					__builder.OpenElement(28, "div");
					__builder.AddAttribute(29, "class", "event-time");
					__builder.AddAttribute(30, "b-8cuas2ud29");
					__builder.OpenComponent<Icon>(31);
					__builder.AddAttribute(32, "Markup", "<circle cx=\"12\" cy=\"12.25\" r=\"9.25\" stroke=\"currentColor\" stroke-width=\"1.5\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-width=\"1.5\" d=\"M12 7.25v5m4.33 2.5L12 12.25\"/>");
					__builder.CloseComponent();

					__builder.AddMarkupContent(33, "\r\n                        ");
					__builder.OpenComponent<Text>(34);
					__builder.AddAttribute(35, "DisableMargin", true);
					__builder.AddAttribute(36, "Typography", Typography.ButtonExtraSmall);
					__builder.AddAttribute(37, "ChildContent", (RenderFragment)(__builder2 => {
						// The start uses a 12-hour clock without a designator while the end adds
						// one: 14:05 to 16:30 shows as 02:05 - 04:30 PM under an English culture.
						__builder2.AddContent(38, StartTime?.ToString("hh:mm"));
					}));
					__builder.CloseComponent();

					// The separator and end time are added only when EndTime has a value, so an
					// event without an end shows just its start.
					if (EndTime.HasValue)
					{
						__builder.OpenComponent<Text>(39);
						__builder.AddAttribute(40, "DisableMargin", true);
						__builder.AddAttribute(41, "Typography", Typography.ButtonExtraSmall);
						__builder.AddAttribute(42, "ChildContent", (RenderFragment)(__builder2 => {
							__builder2.AddContent(43, " - ");
							__builder2.AddContent(44, EndTime?.ToString("hh:mm tt"));
						}));
						__builder.CloseComponent();
					}

					__builder.CloseElement();
				}

				__builder.CloseElement();
			}

			__builder.CloseElement();

			// ShowAsSelected hides the chevron even when IsExpandable is true.
			if (IsExpandable && !ShowAsSelected)
			{
				__builder.OpenElement(45, "div");
				__builder.AddAttribute(46, "class", "event-selector-accordion-header-toggle");
				__builder.AddAttribute(47, "b-8cuas2ud29");
				__builder.OpenComponent<Icon>(48);
				__builder.AddAttribute(49, "Size", 16);
				__builder.AddAttribute(50, "Markup", "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M2.469 6.969a.75.75 0 0 1 1.062 0L12 15.439l8.469-8.47a.75.75 0 1 1 1.062 1.062l-9 9a.75.75 0 0 1-1.062 0l-9-9a.75.75 0 0 1 0-1.062Z\" clip-rule=\"evenodd\"/>");
				__builder.CloseComponent();
				__builder.CloseElement();
			}

			__builder.CloseElement();
		}
	}
}
