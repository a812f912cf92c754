/*
 * Renders a product's price block as a Blazor component, choosing between a tiered-price layout
 * and a plain price. OnInitialized reads the tiered-pricing settings from the bootstrap state
 * once, taking the stamp or the page variant according to IsProductStamp. BuildRenderTree then
 * builds the markup by hand and branches to BuildTieredPrice or BuildStandardPrice. The tiered
 * layout shows an optional struck-through standard price, a localized "From" price and an optional
 * saving line; that line's text and colour come from those settings and from the
 * DisplayTieredPricingSavingColour parameter. All prices are formatted through the injected
 * culture provider.
 */
using System;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Shared.Components;

public class ProductPriceDisplay : ComponentBase
{
    /// <summary>
    /// Added as an attribute to every div this component opens, so any new div should carry it too
    /// to match the existing ones.
    /// </summary>
    private const string ScopeAttribute = "b-m65gulfcak";

    [Inject]
    private IBootstrapState _bootstrapState { get; set; }

    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    [Inject]
    private IStringLocalizer<ProductPriceDisplay> _localizer { get; set; }

    [Parameter]
    public EProductBaseResponse CurrentProduct { get; set; }

    [Parameter]
    public bool ForceCompact { get; set; }

    [Parameter]
    public bool IsProductStamp { get; set; }
    /// <summary>
    /// Parameter for when you only want certain states to be inherit and others to be success
    /// HIGHLY RECOMMENDED, if you need to use this functionality, use text displayed on product in backoffice in settings
    /// 
    /// We have this mainly because sometimes it looks odd when "Save £xx" is green, and you want the color on product page to be "inherit" instead
    /// </summary>
    [Parameter]
    public TextColour DisplayTieredPricingSavingColour { get; set; }


    /// <summary>
    /// True only when a tiered price exists and the currency saving is above zero. A saving of 0 or
    /// less hides the saving line, even though the percentage branch does not use the currency
    /// value.
    /// </summary>
    private bool _shouldDisplayTieredPriceSaving =>
        CurrentProduct.DisplayTieredPrice != null
        && CurrentProduct.DisplayTieredPriceCurrencySaving != null
       && CurrentProduct.DisplayTieredPriceCurrencySaving > 0;

    // Settings
    private BootstrapInfo _bootstrap;
    /// <summary>
    /// These three fields are filled once in OnInitialized, because Blazor runs that method only
    /// once per instance. A later change to IsProductStamp does not switch them between the stamp
    /// and page settings.
    /// </summary>
    private bool _includeStandardPriceOnProduct;
    private string _textOnProduct;
    private TieredPriceSavingType _textOnProductType;

    protected override void OnInitialized()
    {
        _bootstrap = _bootstrapState.Bootstrap.GetItem();
        // Each of the three settings uses the same IsProductStamp test, so a component never mixes
        // stamp settings with page settings.
        _includeStandardPriceOnProduct = IsProductStamp ? _bootstrap.TieredPricingSettings.IncludeStandardPriceOnProductStamp : _bootstrap.TieredPricingSettings.IncludeStandardPriceOnProductPage;
        _textOnProduct = IsProductStamp ? _bootstrap.TieredPricingSettings.TextOnProductStamp : _bootstrap.TieredPricingSettings.TextOnProductPage;
        _textOnProductType = IsProductStamp ? _bootstrap.TieredPricingSettings.TextOnProductStampType : _bootstrap.TieredPricingSettings.TextOnProductPageType;
        base.OnInitialized();
    }

    /// <summary>
    /// The sequence numbers 0 to 57 are shared by this method and both helpers, and each number is
    /// used once. Blazor diffs renders by these numbers, so a new call needs a fresh number rather
    /// than a reused one.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "product-price-display " + (ForceCompact ? "force-compact" : ""));
        builder.AddAttribute(2, ScopeAttribute);

        // Both conditions are needed. A tiered product with no DisplayTieredPrice value falls back
        // to the standard layout, which keeps the .Value reads in BuildTieredPrice from running on
        // null. CurrentProduct must be set before the first render.
        if (CurrentProduct.IsTieredPriceProduct && CurrentProduct.DisplayTieredPrice.HasValue)
        {
            BuildTieredPrice(builder);
        }
        else
        {
            BuildStandardPrice(builder);
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Always emits three product-price-display-line divs in a fixed order: standard, "From" and
    /// saving. The first and last are left empty when their conditions fail, so the line count
    /// stays the same.
    /// </summary>
    private void BuildTieredPrice(RenderTreeBuilder builder)
    {
        // Standard price, struck through
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "product-price-display-line");
        builder.AddAttribute(5, ScopeAttribute);
        // The old price is struck through only when the setting is on and the tiered price is
        // strictly lower. For example, DisplayPrice 10 and tiered 8 shows a struck 10, while a
        // tiered price of 10 shows nothing.
        if (_includeStandardPriceOnProduct && CurrentProduct.DisplayTieredPrice.Value < CurrentProduct.DisplayPrice)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, ScopeAttribute);
            builder.OpenComponent<Evberel.Components.Client.Text>(8);
            builder.AddAttribute(9, "Typography", Typography.H6);
            builder.AddAttribute(10, "Class", "text--no-spacing text--no-margin me-1 text-decoration-line-through");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
                content.AddContent(12, _cultureProvider.FormatCurrency(CurrentProduct.DisplayPrice))));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();

        // "From" price
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "product-price-display-line");
        builder.AddAttribute(15, ScopeAttribute);
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, ScopeAttribute);
        builder.OpenComponent<Evberel.Components.Client.Text>(18);
        builder.AddAttribute(19, "Typography", Typography.H1);
        builder.AddAttribute(20, "DisableMargin", true);
        builder.AddAttribute(21, "Class", "text--no-spacing text--no-margin me-1");
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
        {
            // "From" is a localizer key; with no translation, the localizer returns the key text
            // itself.
            content.AddContent(23, (string)_localizer["From"]);
            content.AddContent(24, " ");
            content.AddContent(25, _cultureProvider.FormatCurrency(CurrentProduct.DisplayTieredPrice.Value));
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(26, "  \r\n            ");
        builder.OpenComponent<Evberel.Components.Client.Text>(27);
        builder.AddAttribute(28, "Typography", Typography.Body2);
        builder.AddAttribute(29, "Class", "fw-light exclude-from-scaling");
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(content =>
            content.AddContent(31, CurrentProduct.DisplayPriceText)));
        builder.CloseComponent();
        // Closes the "From" line div. The DisplayPriceText component sits inside that line but
        // after the inner div that was closed above.
        builder.CloseElement();

        // Saving
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "product-price-display-line");
        builder.AddAttribute(34, ScopeAttribute);
        // The property above does not check the percentage saving, so both HasValue tests are
        // needed before the .Value reads below.
        if (_shouldDisplayTieredPriceSaving
            && CurrentProduct.DisplayTieredPriceCurrencySaving.HasValue
            && CurrentProduct.DisplayTieredPricePercentageSaving.HasValue)
        {
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, ScopeAttribute);
            builder.OpenComponent<Evberel.Components.Client.Text>(37);
            builder.AddAttribute(38, "Typography", Typography.H6);
            builder.AddAttribute(39, "DisableMargin", true);
            builder.AddAttribute(40, "Class", GetTieredPricingSavingColour());
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(content =>
            {
                switch (_textOnProductType)
                {
                    case TieredPriceSavingType.Percentage:
                        // The setting text is the localizer key and is formatted with one
                        // argument, so it should hold a {0} placeholder. Convert.ToInt32 rounds to
                        // the nearest whole number, with ties going to even: 12.5 becomes "12%"
                        // and 13.5 becomes "14%".
                        content.AddContent(42, (string)_localizer[_textOnProduct, $"{Convert.ToInt32(CurrentProduct.DisplayTieredPricePercentageSaving.Value)}%"]);
                        break;

                    default:
                        // Any type other than Percentage lands here and shows the saving as
                        // formatted currency. The ?? turns a null result into an empty argument.
                        content.AddContent(43, (string)_localizer[_textOnProduct, _cultureProvider.FormatCurrency(CurrentProduct.DisplayTieredPriceCurrencySaving.Value) ?? ""]);
                        break;
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    private void BuildStandardPrice(RenderTreeBuilder builder)
    {
        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "product-price-display-line");
        builder.AddAttribute(46, ScopeAttribute);
        builder.OpenComponent<Evberel.Components.Client.Text>(47);
        builder.AddAttribute(48, "Typography", Typography.H1);
        builder.AddAttribute(49, "Class", "text--no-spacing text--no-margin me-1");
        builder.AddAttribute(50, "ChildContent", (RenderFragment)(content =>
            content.AddContent(51, _cultureProvider.FormatCurrency(CurrentProduct.DisplayPrice))));
        builder.CloseComponent();
        builder.AddMarkupContent(52, "\r\n            ");
        builder.OpenComponent<Evberel.Components.Client.Text>(53);
        builder.AddAttribute(54, "Typography", Typography.Body2);
        builder.AddAttribute(55, "Class", "fw-light exclude-from-scaling");
        builder.AddAttribute(56, "ChildContent", (RenderFragment)(content =>
            content.AddContent(57, CurrentProduct.DisplayPriceText)));
        builder.CloseComponent();
        builder.CloseElement();
    }


    /// <summary>
    /// Returns an extra CSS class for the saving text. An unset parameter defaults to Success,
    /// because that member is 0, so the saving is coloured unless Inherit is passed.
    /// </summary>
    private string GetTieredPricingSavingColour()
    {
        switch (DisplayTieredPricingSavingColour)
        {
            case TextColour.Success:
                return "evberel-text--success";

            default:
            case TextColour.Inherit:
                return "";
        }
    }

    public enum TextColour
    {
        /// <summary>
        /// Being 0, Success is the value this enum takes when the parameter is not supplied.
        /// </summary>
        Success = 0,
        Inherit = 1,
    }
}
