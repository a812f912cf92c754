/*
 * Renders one event series as a clickable card button showing its title, date range, time and an
 * availability label, and toggles its own selection when clicked. Derived properties read the
 * EventSeriesResponse parameter and the Selected flag on every render to choose classes and icon
 * markup. A click not blocked by _disabled flips Selected locally and reports the series Id
 * through EventSeriesSelected, leaving the parent to decide what the selection means. The
 * availability text comes from the localizer and is one of three labels or none.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class EventSeriesProductSelectionCard : ComponentBase
{
    /// <summary>
    /// Initialised to null!; every derived property dereferences it, so rendering without this
    /// parameter throws a NullReferenceException.
    /// </summary>
    [Parameter] public EventSeriesResponse EventSeriesResponse { get; set; } = null!;
    /// <summary>
    /// Flipped inside the component on click; if the parent re-renders and passes a value again,
    /// that value replaces the local one.
    /// </summary>
    [Parameter] public bool Selected { get; set; }
    /// <summary>
    /// Receives the series Id on every enabled click, whether the click selected or deselected the
    /// card, so the argument alone does not say which.
    /// </summary>
    [Parameter] public EventCallback<int> EventSeriesSelected { get; set; }
    [Inject] private IStringLocalizer<EventSeriesProductSelectionCard> _localizer { get; set; } = null!;
    /// <summary>
    /// Disabled only when the series is not reservable and the count is zero or negative; a null
    /// count does not match the pattern. For example, Reservable false with 0 is disabled,
    /// Reservable false with null is enabled, and Reservable true with 0 is enabled.
    /// </summary>
    private bool _disabled => !EventSeriesResponse.Reservable && EventSeriesResponse.RemainingAvailability is <= 0;
    private string _cardContainer => Selected ? "evberel-bg--primary" : "bg-white";
    private string _informationText => Selected ? "evberel-text--primary-contrast" : "";
    /// <summary>
    /// Selected cards always use the contrast text; unselected cards use the disabled style only
    /// when _disabled holds, and otherwise get no extra class.
    /// </summary>
    private string _remainingText => !Selected ? _disabled ? "evberel-text--disabled" : "" : "evberel-text--primary-contrast";
    /// <summary>
    /// The selected markup is the unselected markup plus one more path, so selecting adds to the
    /// icon rather than replacing it.
    /// </summary>
    private string _selectionIcon => Selected ? "<path fill=\"currentColor\" d=\"M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z\"/>\r\n  <path fill=\"currentColor\" d=\"M10.929 15 7 11.641l1.108-.954 2.82 2.412L16.893 8 18 8.954\"/>" : "<path fill=\"currentColor\" d=\"M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z\"/>";
    private string _selectionIconStyle => Selected ? "evberel-text--primary-contrast" : "unselected-icon";

    /// <summary>
    /// Checks _disabled again even though the button carries a disabled attribute, so a click that
    /// reaches the handler on a disabled card changes nothing. Selected is flipped before the
    /// callback, and the returned task is not awaited.
    /// </summary>
    private void EventSeriesClicked()
    {
        if (_disabled) return;
        Selected = !Selected;
        EventSeriesSelected.InvokeAsync(EventSeriesResponse.Id);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "button");
        // A true value renders the disabled attribute and false omits it.
        __builder.AddAttribute(1, "disabled", _disabled);
        __builder.AddAttribute(2, "class", _cardContainer + " p-4 event-series-card__container");
        // Creating the callback with this as receiver makes the component re-render after the
        // handler runs, which is what shows the flipped Selected.
        __builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new System.Action(EventSeriesClicked)));
        __builder.AddAttribute(4, "b-5qkq186toq");

        __builder.OpenElement(5, "div");
        __builder.AddAttribute(6, "class", "d-flex flex-column gap-3");
        __builder.AddAttribute(7, "b-5qkq186toq");

        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", _informationText + " d-flex gap-2");
        __builder.AddAttribute(10, "b-5qkq186toq");

        __builder.OpenElement(11, "div");
        __builder.AddAttribute(12, "class", _selectionIconStyle);
        __builder.AddAttribute(13, "b-5qkq186toq");

        __builder.OpenComponent<Icon>(14);
        __builder.AddAttribute(15, "Markup", _selectionIcon);

        __builder.CloseComponent();

        __builder.CloseElement();

        __builder.AddMarkupContent(16, "\r\n            ");

        __builder.OpenElement(17, "div");
        __builder.AddAttribute(18, "class", "d-flex justify-content-start");
        __builder.AddAttribute(19, "b-5qkq186toq");

        __builder.OpenComponent<Text>(20);
        __builder.AddAttribute(21, "DisableMargin", true);
        __builder.AddAttribute(22, "class", "fw-bold text-start");

        __builder.AddAttribute(23, "ChildContent", (RenderFragment)(__builder2 => {
            __builder2.AddContent(24, EventSeriesResponse.Title);
        }));

        __builder.CloseComponent();

        __builder.CloseElement();

        __builder.CloseElement();

        __builder.AddMarkupContent(25, "\r\n        ");

        __builder.OpenElement(26, "div");
        __builder.AddAttribute(27, "class", "d-flex gap-2 flex-column");
        __builder.AddAttribute(28, "b-5qkq186toq");

        __builder.OpenElement(29, "div");
        __builder.AddAttribute(30, "class", _informationText + " d-flex gap-1 align-items-center");
        __builder.AddAttribute(31, "b-5qkq186toq");

        __builder.OpenComponent<Icon>(32);
        __builder.AddAttribute(33, "Markup", "<path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 6.746a1.5 1.5 0 0 1 1.5-1.5h15.42a1.5 1.5 0 0 1 1.5 1.5v12.963a1.5 1.5 0 0 1-1.5 1.5H4.29a1.5 1.5 0 0 1-1.5-1.5V6.746Z\" clip-rule=\"evenodd\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 10.158h18.42M7.702 7.088V2.79m8.596 4.298V2.79M6.781 13.227a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614M12 13.227a.307.307 0 1 0 0 .615.307.307 0 0 0 0-.615m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m5.219-4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614\"/>");

        __builder.CloseComponent();

        __builder.AddMarkupContent(34, "\r\n                ");

        __builder.OpenComponent<Text>(35);
        __builder.AddAttribute(36, "DisableMargin", true);
        __builder.AddAttribute(37, "Typography", Typography.ButtonExtraSmall);

        __builder.AddAttribute(38, "ChildContent", (RenderFragment)(__builder2 => {
            // Formats with the current culture's short date pattern; EndDate uses the same format
            // so both ends of the range match.
            __builder2.AddContent(39, EventSeriesResponse.StartDate.ToString("d"));
        }));

        __builder.CloseComponent();

        __builder.AddMarkupContent(40, "\r\n                ");
        __builder.AddMarkupContent(41, "<span b-5qkq186toq>-</span>\r\n                ");

        __builder.OpenComponent<Icon>(42);
        __builder.AddAttribute(43, "Markup", "<path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 6.746a1.5 1.5 0 0 1 1.5-1.5h15.42a1.5 1.5 0 0 1 1.5 1.5v12.963a1.5 1.5 0 0 1-1.5 1.5H4.29a1.5 1.5 0 0 1-1.5-1.5V6.746Z\" clip-rule=\"evenodd\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 10.158h18.42M7.702 7.088V2.79m8.596 4.298V2.79M6.781 13.227a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614M12 13.227a.307.307 0 1 0 0 .615.307.307 0 0 0 0-.615m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m5.219-4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614\"/>");

        __builder.CloseComponent();

        __builder.AddMarkupContent(44, "\r\n                ");

        __builder.OpenComponent<Text>(45);
        __builder.AddAttribute(46, "DisableMargin", true);
        __builder.AddAttribute(47, "Typography", Typography.ButtonExtraSmall);

        __builder.AddAttribute(48, "ChildContent", (RenderFragment)(__builder2 => {
            __builder2.AddContent(49, EventSeriesResponse.EndDate.ToString("d"));
        }));

        __builder.CloseComponent();

        __builder.CloseElement();

        __builder.AddMarkupContent(50, "\r\n            ");

        __builder.OpenElement(51, "div");
        __builder.AddAttribute(52, "class", _informationText + " d-flex gap-1 align-items-center");
        __builder.AddAttribute(53, "b-5qkq186toq");

        __builder.OpenComponent<Icon>(54);
        __builder.AddAttribute(55, "Markup", "<circle cx=\"12\" cy=\"12.25\" r=\"9.25\" stroke=\"currentColor\" stroke-width=\"1.5\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-width=\"1.5\" d=\"M12 7.25v5m4.33 2.5L12 12.25\"/>");

        __builder.CloseComponent();

        __builder.AddMarkupContent(56, "\r\n                ");

        __builder.OpenComponent<Text>(57);
        __builder.AddAttribute(58, "DisableMargin", true);
        __builder.AddAttribute(59, "Typography", Typography.ButtonExtraSmall);

        __builder.AddAttribute(60, "ChildContent", (RenderFragment)(__builder2 => {
            // The time string is shown as supplied, with no formatting here.
            __builder2.AddContent(61, EventSeriesResponse.Time);
        }));

        __builder.CloseComponent();

        __builder.CloseElement();

        __builder.CloseElement();

        __builder.AddMarkupContent(62, "\r\n        ");

        __builder.OpenElement(63, "div");
        // The label container takes _remainingText, so a disabled unselected card shows its label
        // in the disabled style.
        __builder.AddAttribute(64, "class", _remainingText + " d-flex justify-content-end");
        __builder.AddAttribute(65, "b-5qkq186toq");

        // Branches are checked in order and at most one label renders. Not reservable with a count
        // of exactly 0 shows Sold Out. A negative count on a non-reservable series disables the
        // card but matches no branch, so no label appears.
        if (EventSeriesResponse.RemainingAvailability == 0 && !EventSeriesResponse.Reservable)
        {
            __builder.OpenElement(66, "div");
            __builder.AddAttribute(67, "b-5qkq186toq");

            __builder.OpenComponent<Text>(68);
            __builder.AddAttribute(69, "DisableMargin", true);

            __builder.AddAttribute(70, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.AddContent(71, _localizer["Sold Out"]);
            }));

            __builder.CloseComponent();

            __builder.CloseElement();
        }
        else if (EventSeriesResponse.RemainingAvailability is null && EventSeriesResponse.Reservable)
        {
            __builder.OpenElement(72, "div");
            __builder.AddAttribute(73, "b-5qkq186toq");

            __builder.OpenComponent<Text>(74);
            __builder.AddAttribute(75, "DisableMargin", true);

            __builder.AddAttribute(76, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.AddContent(77, _localizer["Available"]);
            }));

            __builder.CloseComponent();

            __builder.CloseElement();
        }
        else if (EventSeriesResponse.RemainingAvailability > 0)
        {
            __builder.OpenElement(78, "div");
            __builder.AddAttribute(79, "b-5qkq186toq");

            __builder.OpenComponent<Text>(80);
            __builder.AddAttribute(81, "DisableMargin", true);

            __builder.AddAttribute(82, "ChildContent", (RenderFragment)(__builder2 => {
                // The localizer formats the found resource with the count, or falls back to the
                // key, so 5 gives "5 Available" when no translation exists.
                __builder2.AddContent(83, _localizer["{0} Available", EventSeriesResponse.RemainingAvailability]);
            }));

            __builder.CloseComponent();

            __builder.CloseElement();
        }

        __builder.CloseElement();

        __builder.CloseElement();

        __builder.CloseElement();
    }
}
