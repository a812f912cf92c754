/*
 * Renders one shop product line as a hand-built Blazor component. A ProductLineTemplate receives
 * four fragments: the name, a quantity stepper, the price block and extra options. The parent owns
 * all state through parameters. This control only derives a per-unit price and a discount flag
 * from LineTotal and Quantity, and reports user actions back through its EventCallbacks. Quantity
 * edits go to QuantityUpdated and, when a payment plan is held, to PaymentPlanAdjustment; reaching
 * the maximum raises an error banner; plan toggles map to separate add and remove callbacks. The
 * fragments read ProductVariant with the null-forgiving operator, so the parent must supply it
 * before rendering.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.Helpers;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class ProductSelectionControl : ComponentBase
{
    [Inject] private ICultureProvider _cultureProvider { get; set; } = null!;
    [Inject] private IEvberelBannerService _bannerService { get; set; } = null!;
    [Inject] private IStringLocalizer<ProductSelectionControl> _localizer { get; set; } = null!;
    [Parameter] public string? ProductName { get; set; }
    [Parameter] public int ProductId { get; set; }
    [Parameter] public EProductVariantResponse? ProductVariant { get; set; }
    [Parameter] public EventCallback<int> QuantityUpdated { get; set; }
    [Parameter] public EProductType EProductType { get; set; }
    [Parameter] public int Quantity { get; set; }

    [Parameter] public bool RestrictQuantitySelection { get; set; }
    [Parameter] public decimal LineTotal { get; set; }
    [Parameter] public EventCallback<QuantityExceededEvent> QuantityExceeded { get; set; }
    [Parameter] public bool IsLoading { get; set; }
    [Parameter] public EventCallback PaymentPlansClickedFunc { get; set; }
    [Parameter] public PaymentPlanResponse? SelectedPaymentPlan { get; set; }
    [Parameter] public EventCallback RemovePaymentPlanClickedFunc { get; set; }
    [Parameter] public EventCallback PaymentPlanAdjustment { get; set; }
    [Parameter] public bool IsPaymentPlanLoading { get; set; }
    [Parameter] public int? SelectedRentalPackageId { get; set; }
    [Parameter] public EventCallback<int?> VariantRentalPackageSelected { get; set; }
    [Parameter] public EventCallback<bool?> IsPaymenPlanOptionSelected { get; set; }
    /// <summary>
    /// Average price per unit across the line, used to detect and show a discount. A Quantity of 0
    /// or less yields 0 instead of dividing by zero; otherwise it is LineTotal / Quantity, so 45
    /// over 3 gives 15.
    /// </summary>
    private decimal _calculatedUnitValue => Quantity > 0
        ? (LineTotal == 0 ? 0 : ((decimal)LineTotal / Quantity))
        : 0.00M;
    /// <summary>
    /// True when the line costs less per unit than the variant's list price, e.g. 15 against a
    /// Price of 20. A zero Quantity never counts as discounted. A zero LineTotal with a positive
    /// Quantity gives a unit value of 0, which counts as discounted whenever Price is above 0.
    /// </summary>
    private bool _isDiscountApplied => Quantity > 0 && _calculatedUnitValue < ProductVariant!.Price;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each slot gets a method group cast to RenderFragment, which the template invokes with
        // its own builder, so every Build method starts its sequence numbers again at 0.
        builder.OpenComponent<ProductLineTemplate>(0);
        builder.AddAttribute(1, "Description", (RenderFragment)BuildDescription);
        builder.AddAttribute(2, "Adjuster", (RenderFragment)BuildAdjuster);
        builder.AddAttribute(3, "Price", (RenderFragment)BuildPrice);
        builder.AddAttribute(4, "AdditionalInfo", (RenderFragment)BuildAdditionalInfo);
        builder.CloseComponent();
    }

    private void BuildDescription(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex gap-1");
        builder.OpenComponent<Text>(2);
        builder.AddAttribute(3, "DisableMargin", true);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, ProductName)));
        builder.CloseComponent();
        builder.CloseElement();

        // The age range caption appears only when the variant has non-blank text for it.
        if (!string.IsNullOrWhiteSpace(ProductVariant!.AgeRange))
        {
            builder.OpenElement(5, "div");
            builder.OpenComponent<Text>(6);
            builder.AddAttribute(7, "Typography", Typography.Caption);
            builder.AddAttribute(8, "DisableMargin", true);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, ProductVariant.AgeRange)));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Quantity stepper bounded by the variant's purchase limits in steps of one. The editor works
    /// in decimal, so Quantity is widened here and narrowed back in AddProduct.
    /// </summary>
    private void BuildAdjuster(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-grow-1 justify-content-md-end");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "product-selection-control__stepper");
        builder.OpenComponent<QuantityEditor>(4);
        builder.AddAttribute(5, "Value", (decimal)Quantity);
        // Disabling and hiding the steppers follow the same rule, so a restricted line shows a
        // fixed quantity with no buttons.
        builder.AddAttribute(6, "Disabled", ShouldRestrictQuantitySelection());
        builder.AddAttribute(7, "HideSteppers", ShouldRestrictQuantitySelection());
        builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<decimal>(this, AddProduct));
        builder.AddAttribute(9, "Min", (decimal?)ProductVariant!.MinPurchaseLimit);
        builder.AddAttribute(10, "Max", (decimal?)ProductVariant.MaxPurchaseLimit);
        builder.AddAttribute(11, "StepAmount", 1M);
        builder.AddAttribute(12, "ValueExceeded", EventCallback.Factory.Create<QuantityExceededEvent>(this, ValueExceeded));
        builder.AddAttribute(13, "Pill", true);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Price column. While IsLoading, three skeleton bars stand in for the figures: one 100px wide,
    /// with two 45px bars below it.
    /// </summary>
    private void BuildPrice(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column align-items-end");

        if (IsLoading)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column gap-1");
            builder.OpenComponent<Skeleton>(4);
            builder.AddAttribute(5, "Height", "24px");
            builder.AddAttribute(6, "Width", "100px");
            builder.CloseComponent();
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex flex-row justify-content-between");
            builder.OpenComponent<Skeleton>(9);
            builder.AddAttribute(10, "Height", "16px");
            builder.AddAttribute(11, "Width", "45px");
            builder.CloseComponent();
            builder.OpenComponent<Skeleton>(12);
            builder.AddAttribute(13, "Height", "16px");
            builder.AddAttribute(14, "Width", "45px");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // On a discounted line, the main total and the per-unit figure take the success style.
            var successClass = _isDiscountApplied ? "evberel-text--success" : "";

            builder.OpenComponent<Text>(15);
            builder.AddAttribute(16, "Class", successClass);
            builder.AddAttribute(17, "DisableMargin", true);
            // Shows the line total when more than one unit is chosen or a discount applies,
            // otherwise the variant's list price. With Quantity 0 or 1 and no discount this is
            // Price, so an empty line still shows what one unit costs.
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, _cultureProvider.FormatCurrency(Quantity > 1 || _isDiscountApplied ? LineTotal : ProductVariant!.Price))));
            builder.CloseComponent();

            // For more than one unit a caption row follows. With Price 20, Quantity 3 and
            // LineTotal 60 it reads "20 each"; with LineTotal 45 it shows 20 struck through, then
            // 15, then "each".
            if (Quantity > 1)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "d-flex flex-row gap-1");

                builder.OpenComponent<Text>(21);
                builder.AddAttribute(22, "Class", _isDiscountApplied ? "text-muted text-decoration-line-through" : "");
                builder.AddAttribute(23, "Typography", Typography.Caption);
                builder.AddAttribute(24, "DisableMargin", true);
                builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, _cultureProvider.FormatCurrency(ProductVariant!.Price))));
                builder.CloseComponent();

                if (_isDiscountApplied)
                {
                    builder.OpenComponent<Text>(26);
                    builder.AddAttribute(27, "Class", successClass);
                    builder.AddAttribute(28, "Typography", Typography.Caption);
                    builder.AddAttribute(29, "DisableMargin", true);
                    builder.AddAttribute(30, "ChildContent", (RenderFragment)(content =>
                        content.AddContent(0, _cultureProvider.FormatCurrency(_calculatedUnitValue))));
                    builder.CloseComponent();
                }

                builder.OpenComponent<Text>(31);
                builder.AddAttribute(32, "Class", successClass);
                builder.AddAttribute(33, "Typography", Typography.Caption);
                builder.AddAttribute(34, "DisableMargin", true);
                builder.AddAttribute(35, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, (string)_localizer["each"])));
                builder.CloseComponent();

                builder.CloseElement();
            }
        }

        builder.CloseElement();
    }

    private void BuildAdditionalInfo(RenderTreeBuilder builder)
    {
        // The rental package picker appears only when the variant needs a package and at least one
        // unit is chosen; its selection goes straight to VariantRentalPackageSelected.
        if (ProductVariant!.RequiresRentalPackageSelection && Quantity > 0)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "px-3");
            builder.OpenComponent<RentalPackageSelector>(2);
            builder.AddAttribute(3, "RentalPackageId", SelectedRentalPackageId);
            builder.AddAttribute(4, "RentalPackageIdChanged", EventCallback.Factory.Create<int?>(this, VariantRentalPackageSelected));
            builder.AddAttribute(5, "PackageOptions", ProductVariant.RentalPackageOptions);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The payment plan selector renders on every line; AvailableOnPaymentPlan is passed
        // through with the current Quantity.
        builder.OpenComponent<PaymentPlanSelector>(6);
        // The selector takes the chosen plan wrapped in a PaymentPlanSelection; none chosen passes null.
        builder.AddAttribute(7, "PaymentPlanSelection", SelectedPaymentPlan == null ? null
            : new ProductSelection.PaymentPlanSelection { PaymentPlan = SelectedPaymentPlan });
        builder.AddAttribute(8, "Quantity", Quantity);
        builder.AddAttribute(9, "OnPaymentPlanSelectionChange", EventCallback.Factory.Create<bool>(this, HandlePaymentPlanSelectionChanged));
        builder.AddAttribute(10, "AvailableOnPaymentPlan", ProductVariant.AvailableOnPaymentPlan);
        builder.AddAttribute(11, "IsPaymentPlanLoading", IsPaymentPlanLoading);
        builder.CloseComponent();
    }

    /// <summary>
    /// Handles stepper changes. The decimal from the editor is cast to int, which drops any
    /// fraction, and is always reported to the parent first.
    /// </summary>
    private async Task AddProduct(decimal quantity)
    {
        await QuantityUpdated.InvokeAsync((int)quantity);

        // A held payment plan is adjusted only for a real change inside the purchase limits. With
        // limits 1 to 4 and Quantity 2, moving to 3 triggers PaymentPlanAdjustment, while 0, 5 or
        // a repeated 2 do not.
        if (SelectedPaymentPlan != null && quantity != 0 && Quantity != quantity
            && ProductVariant!.MinPurchaseLimit <= quantity && quantity <= ProductVariant.MaxPurchaseLimit)
        {
            await PaymentPlanAdjustment.InvokeAsync();
        }
    }

    private async Task ValueExceeded(QuantityExceededEvent quantityExceededEvent)
    {
        // Only reaching the maximum shows a banner, naming the product and, when present, the
        // variant, e.g. "Only 4 Tent - Large allowed per person."; both kinds of breach are still
        // forwarded to the parent.
        if (quantityExceededEvent == QuantityExceededEvent.Maximum)
        {
            var productName = string.IsNullOrEmpty(ProductVariant!.Name) ? ProductName : $"{ProductName} - {ProductVariant.Name}";
            OpenErrorBanner($"Only {ProductVariant.MaxPurchaseLimit} {productName} allowed per person.");
        }
        await QuantityExceeded.InvokeAsync(quantityExceededEvent);
    }

    /// <summary>
    /// Maps the selector's boolean toggle to the two parent callbacks: false removes the current
    /// plan and stops, true asks for one to be chosen.
    /// </summary>
    private async Task HandlePaymentPlanSelectionChanged(bool isSelected)
    {
        if (!isSelected)
        {
            await RemovePaymentPlanClickedFunc.InvokeAsync();
            return;
        }

        await PaymentPlansClickedFunc.InvokeAsync();
    }

    private void OpenErrorBanner(string errorMessage)
    {
        _bannerService.Open(errorMessage, BannerVariant.Error);
    }

    /// <summary>
    /// This will determine if the quantity selection should be restricted based on inputted parameter.
    /// 
    /// OverRide:
    /// If the min and max purchase limit are 0 and 1, we should restrict the quantity input to avoid displaying extra components
    /// where they are not needed.
    /// </summary>
    private bool ShouldRestrictQuantitySelection()
    {
        if (RestrictQuantitySelection)
        {
            return true;
        }

        // A null variant skips this override and yields false unless RestrictQuantitySelection was
        // set.
        if (ProductVariant != null && ProductVariant.MinPurchaseLimit == 0 && ProductVariant.MaxPurchaseLimit == 1)
        {
            return true;
        }

        return false;
    }
}
