/*
 * Renders a checkout progress stepper, then a row that can hold a lead-guest control and a
 * formatted basket total. The stepper highlights the active step by comparing strings: the active
 * key and each step's key both come from ToString() on a step value, so a step is marked active
 * only when those strings match exactly. Every input comes from a parameter except the culture
 * provider and the localizer, which are injected and used only for the total line.
 */
using Evberel.Ecommerce.Client.Localization;
using Evberel.Ecommerce.Client.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Shared.Components;
public class CheckoutStepper : ComponentBase
{
    [Parameter]
    public CheckoutStep ActiveStep { get; set; } = default!;

    [Parameter]
    public bool Compact { get; set; } = default!;

    [Parameter]
    public bool ShowBasketTotal { get; set; } = default!;

    [Parameter]
    public decimal? BasketTotal { get; set; } = default!;

    [Parameter]
    public bool LeadGuestAvailable { get; set; } = default!;

    /// <summary>
    /// The list is enumerated directly during rendering, so it must be set before the first render,
    /// because foreach over a null list throws.
    /// </summary>
    [Parameter]
    public List<ICheckoutStep> CheckoutSteps { get; set; } = default!;

    [Inject]
    private ICultureProvider _cultureProvider { get; set; } = default!;
    [Inject]
    private IStringLocalizer<CheckoutStepper> _localizer { get; set; } = default!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Evberel.Components.Client.Stepper>(0);
        // The active step is passed as its string form so that it lines up with the Key that each
        // StepperStep gets below.
        __builder.AddAttribute(1, "ActiveKey", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ActiveStep.ToString()));
        __builder.AddAttribute(2, "Compact", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Compact));
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            // Each entry becomes one StepperStep, in list order. Its key is the step's string
            // form, and its label, URL and disabled flag are passed through unchanged.
            foreach (var checkoutStep in CheckoutSteps)
            {
                __builder2.OpenComponent<Evberel.Components.Client.StepperStep>(4);
                __builder2.AddAttribute(5, "Key", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(checkoutStep.Step.ToString()));
                __builder2.AddAttribute(6, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(checkoutStep.Label));
                __builder2.AddAttribute(7, "Href", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(checkoutStep.Url));
                __builder2.AddAttribute(8, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(checkoutStep.Disabled));
                __builder2.CloseComponent();
            }
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\r\n\r\n");
        __builder.OpenElement(10, "div");
        __builder.AddAttribute(11, "class", "d-flex align-items-center gap-3");
        // The lead-guest control appears only when the caller allows it. It is disabled only while
        // the Review step is active.
        if (LeadGuestAvailable)
        {
            __builder.OpenComponent<Evberel.Ecommerce.Client.Pages.GuestServices.Components.LeadGuest>(12);
            __builder.AddAttribute(13, "Disable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ActiveStep == CheckoutStep.Review));
            __builder.CloseComponent();
        }
        // Both conditions are needed. With ShowBasketTotal true but BasketTotal null, nothing is
        // rendered, and BasketTotal.Value is never read.
        if (ShowBasketTotal && BasketTotal.HasValue)
        {
            __builder.OpenComponent<Evberel.Components.Client.Text>(14);
            __builder.AddAttribute(15, "DisableMargin", true);
            __builder.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // The culture provider formats the amount first, and the result fills the {0} slot
                // of the localized "TOTAL {0}" text. For example, 12.50 becomes the culture's
                // currency string inside that sentence.
                __builder2.AddContent(17, _localizer["TOTAL {0}", _cultureProvider.FormatCurrency(BasketTotal.Value)]);
            }
            ));
            __builder.CloseComponent();
        }
        __builder.CloseElement();
    }
}
