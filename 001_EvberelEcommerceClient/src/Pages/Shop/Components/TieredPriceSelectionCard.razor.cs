/*
 * Renders one clickable card for a tiered price option, showing its name and price. Depending on
 * TieredPricingSettings and the price data, it can also show a struck-through base price, a count
 * of how many remain and a saving badge. OnParametersSet calls SetStyles before each render to
 * pick CSS classes from Selected. BuildRenderTree reads those classes and calls the small
 * predicate methods that decide which optional parts appear. Clicking an unselected card passes
 * its TieredPriceInfo to the parent through OnPriceSelected, and money values are formatted
 * through the injected culture provider.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;
public class TieredPriceSelectionCard : ComponentBase
{
    private const string CssScope = "b-sig4rrc2ii";

    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    private string _cardStateClass { get; set; }
    private string _selectionIconStyle { get; set; }
    private string _informationText { get; set; }
    private string _remainingTieredText { get; set; }

    [Parameter]
    public TieredPriceSummaryInfo TieredPriceInfo { get; set; }

    [Parameter]
    public TieredPricingSettings TieredPricingSettings { get; set; }

    [Parameter]
    public bool Selected { get; set; }

    [Parameter]
    public string Name { get; set; }

    [Parameter]
    public EventCallback<TieredPriceSummaryInfo> OnPriceSelected { get; set; }

    /// <summary>
    /// Both variants share the outer circle path; the selected one adds a second path drawn inside
    /// it.
    /// </summary>
    private string _selectionIcon => Selected
        ? "<path fill=\"currentColor\" d=\"M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z\"/>\r\n  <path fill=\"currentColor\" d=\"M10.929 15 7 11.641l1.108-.954 2.82 2.412L16.893 8 18 8.954\"/>"
        : "<path fill=\"currentColor\" d=\"M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z\"/>";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no price info nothing renders, which guards every TieredPriceInfo dereference
        // below. ShouldDisplayTieredPriceSaving reads TieredPricingSettings directly, so the
        // settings must be set whenever TieredPriceInfo is.
        if (TieredPriceInfo == null)
        {
            return;
        }

        builder.OpenElement(0, "button");
        // The state classes are computed in SetStyles from OnParametersSet, so they reflect
        // Selected as of the latest parameters.
        builder.AddAttribute(1, "class", "event-card " + _cardStateClass);
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CardClicked));
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "div");
        // _informationText holds a CSS class, not display text: the contrast colour when selected,
        // empty otherwise.
        builder.AddAttribute(5, "class", "event-description " + _informationText);
        builder.AddAttribute(6, CssScope);

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", _selectionIconStyle);
        builder.AddAttribute(9, CssScope);
        builder.OpenComponent<Icon>(10);
        builder.AddAttribute(11, "Markup", _selectionIcon);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "d-flex justify-content-start");
        builder.AddAttribute(14, CssScope);
        builder.OpenComponent<Text>(15);
        builder.AddAttribute(16, "DisableMargin", true);
        builder.AddAttribute(17, "class", "fw-bold text-start");
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(19, Name)));
        builder.CloseComponent();
        builder.CloseElement();

        // When a saving is shown, the discounted Price appears in the success colour followed by
        // the struck-through BasePrice; otherwise only Price is shown.
        if (ShouldDisplayTieredPriceSaving())
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "ms-auto d-flex");
            builder.AddAttribute(22, CssScope);

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "evberel-text--success me-2");
            builder.AddAttribute(25, CssScope);
            builder.OpenComponent<Text>(26);
            builder.AddAttribute(27, "DisableMargin", true);
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(29, _cultureProvider.FormatCurrency(TieredPriceInfo.Price))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "text-muted text-decoration-line-through");
            builder.AddAttribute(32, CssScope);
            builder.OpenComponent<Text>(33);
            builder.AddAttribute(34, "DisableMargin", true);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(36, _cultureProvider.FormatCurrency(TieredPriceInfo.BasePrice))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "ms-auto");
            builder.AddAttribute(39, CssScope);
            builder.OpenComponent<Text>(40);
            builder.AddAttribute(41, "DisableMargin", true);
            builder.AddAttribute(42, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(43, _cultureProvider.FormatCurrency(TieredPriceInfo.Price))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();

        // The row is emitted only when the remaining-count text or the saving badge will appear,
        // so no empty flex container is left.
        if (ShouldDisplayTieredPricingRemainingPricing())
        {
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "d-flex");
            builder.AddAttribute(46, CssScope);

            if (ShouldDisplayNumberRemainingText())
            {
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", _remainingTieredText);
                builder.AddAttribute(49, CssScope);
                builder.OpenComponent<Text>(50);
                builder.AddAttribute(51, "DisableMargin", true);
                builder.AddAttribute(52, "ChildContent", (RenderFragment)(childBuilder =>
                    childBuilder.AddContent(53, string.Format(TieredPricingSettings.NumberRemainingText, TieredPriceInfo.Remaining))));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The saving text is computed again here after the check above; null means no badge.
            var savingText = GetEventTieredPricingSavingText();
            if (savingText != null)
            {
                builder.OpenElement(54, "div");
                builder.AddAttribute(55, "class", "ms-auto");
                builder.AddAttribute(56, CssScope);
                builder.OpenComponent<Badge>(57);
                builder.AddAttribute(58, "Text", savingText);
                builder.AddAttribute(59, "Variant", Badge.BadgeVariant.Success);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        SetStyles();
    }

    private void CardClicked()
    {
        // Clicking an already selected card does nothing. The card never changes Selected itself,
        // so it shows as selected only after the parent passes Selected back as true.
        if (Selected) return;
        OnPriceSelected.InvokeAsync(TieredPriceInfo);
    }

    /// <summary>
    /// Selected cards get the primary background with contrast-coloured text, icon and remaining
    /// text. Unselected cards get a white background, muted remaining text and the unselected icon
    /// class.
    /// </summary>
    private void SetStyles()
    {
        if (Selected)
        {
            _cardStateClass = "evberel-bg--primary event-card--selected";
            _informationText = "evberel-text--primary-contrast";
            _selectionIconStyle = "evberel-text--primary-contrast";
            _remainingTieredText = "evberel-text--primary-contrast";
            return;
        }

        _cardStateClass = "bg-white";
        _informationText = "";
        _remainingTieredText = "text-muted";
        _selectionIconStyle = "unselected-icon";
    }

    /// <summary>
    /// Includes standard price in product page should be checked
    /// and the tiered price should be lower then the base price
    /// for this method to return true.
    /// </summary>
    private bool ShouldDisplayTieredPriceSaving()
        => TieredPricingSettings.IncludeStandardPriceOnProductPage &&
           TieredPriceInfo.BasePrice > TieredPriceInfo.Price;

    /// <summary>
    /// True when at least one of the two items in the remaining-pricing row has something to show.
    /// </summary>
    private bool ShouldDisplayTieredPricingRemainingPricing()
        => ShouldDisplayNumberRemainingText() ||
           GetEventTieredPricingSavingText() != null;

    /// <summary>
    /// Should be eligable for highilight level and also should have
    /// a text associated with the number.
    /// </summary>
    private bool ShouldDisplayNumberRemainingText()
    {
        // Missing settings or an empty format string hide the count entirely.
        if(string.IsNullOrEmpty(TieredPricingSettings?.NumberRemainingText))
        {
            return false;
        }

        // Shown only for a positive HighlightLevel with Remaining between 1 and HighlightLevel
        // inclusive. With HighlightLevel 5, Remaining 3 qualifies while Remaining 7 or 0 does not,
        // and HighlightLevel 0 turns the text off.
        return TieredPriceInfo.HighlightLevel > 0 &&
           TieredPriceInfo.HighlightLevel >= TieredPriceInfo.Remaining &&
           TieredPriceInfo.Remaining > 0;
    }

    private string GetEventTieredPricingSavingText()
    {
        // Null here hides the badge and, when the count is also hidden, the whole row.
        if (string.IsNullOrEmpty(TieredPricingSettings?.TextOnProductPage))
        {
            return null;
        }

        // Only a price strictly below BasePrice counts as a saving.
        if (TieredPriceInfo.Price >= TieredPriceInfo.BasePrice)
        {
            return null;
        }

        string calculatedPrice;
        if(TieredPricingSettings.TextOnProductPageType == TieredPriceSavingType.Percentage)
        {
            // The percentage saving is 100 × (1 − Price ÷ BasePrice), rounded by N0 to a whole
            // number. Price 80 against BasePrice 100 gives 20, shown as "20%", while Price 2
            // against 3 gives 33.33…, shown as "33%".
            var calculatedNumber = 100m * (1 - (TieredPriceInfo.Price / TieredPriceInfo.BasePrice));
            calculatedPrice = $"{calculatedNumber:N0}%";
        }
        else
        {
            // Any other saving type shows the amount saved as currency: BasePrice 100 and Price 80
            // give 20, passed through the culture provider's currency format.
            var calculatedNumber = TieredPriceInfo.BasePrice - TieredPriceInfo.Price;
            calculatedPrice = _cultureProvider.FormatCurrency(calculatedNumber);
        }

        // TextOnProductPage is a format string whose {0} receives the percentage or currency
        // saving.
        return string.Format(TieredPricingSettings.TextOnProductPage, calculatedPrice);
    }
}
