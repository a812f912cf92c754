/*
 * Renders one payment plan as a checkout cart line inside an Accordion. The header shows an icon
 * and the plan name, the AdditionalAction slot shows any admin fee and a remove button, and the
 * Body lists the plan's details through PaymentPlanList. The parent supplies the plan and a
 * removal callback. Apart from raising that callback, the component keeps no state except a
 * captured reference to the Accordion, whose IsExpanded flag picks the header icon markup and
 * decides whether the fee gets an asterisk.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class CollapsiblePaymentPlanCartLine : ComponentBase
{
    /// <summary>
    /// The header reads the plan's name with ?. so a null plan shows an empty name, and the Body
    /// leaves out the plan list when the plan is null.
    /// </summary>
    [Parameter]
    public PaymentPlanResponse PaymentPlan { get; set; }

    /// <summary>
    /// Raised when the remove button is clicked; this component changes nothing itself, so the
    /// parent alone decides what removal does.
    /// </summary>
    [Parameter]
    public EventCallback OnPaymentPlanRemoved { get; set; }

    [Parameter]
    public bool Collapsible { get; set; }

    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    [Inject]
    private IStringLocalizer<CollapsiblePaymentPlanCartLine> _localizer { get; set; }

    /// <summary>
    /// Set by the component reference capture at the end of BuildRenderTree, so it points at the
    /// Accordion this component rendered; the header and fee fragments read its IsExpanded state.
    /// </summary>
    Accordion _accordion { get; set; }

    /// <summary>
    /// Each numeric first argument is a sequence number that Blazor uses to match frames between
    /// renders, so each must stay a fixed constant per call site; new frames need new constants
    /// rather than values computed at runtime.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
// The Accordion starts expanded and has its own icon, active header colour, header padding and
// margin switched off, so the icon swapped on IsExpanded below is the only state indicator in the
// header.
__builder.OpenComponent<Evberel.Components.Client.Accordion>(0);
__builder.AddAttribute(1, "InitiallyExpanded", true);
__builder.AddAttribute(2, "AlignHeaderTop", true);
__builder.AddAttribute(3, "DisableActiveHeaderColour", true);
__builder.AddAttribute(4, "HideAccordionIcon", true);
__builder.AddAttribute(5, "DisableHeaderPadding", true);
__builder.AddAttribute(6, "DisableMargin", true);
__builder.AddAttribute(7, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
    __builder2.OpenElement(8, "div");
    __builder2.AddAttribute(9, "class", "d-flex flex-column flex-md-row justify-content-md-between w-100");
    // The empty b-vi5yuigjlb attribute on each element is the scope marker matched by Blazor CSS
    // isolation, so the component's scoped styles reach only marked elements; any element added
    // here needs it too.
    __builder2.AddAttribute(10, "b-vi5yuigjlb");
    __builder2.OpenElement(11, "div");
    __builder2.AddAttribute(12, "class", "d-flex gap-2");
    __builder2.AddAttribute(13, "b-vi5yuigjlb");
    __builder2.OpenElement(14, "div");
    __builder2.AddAttribute(15, "class", "d-flex gap-2");
    __builder2.AddAttribute(16, "b-vi5yuigjlb");
    __builder2.OpenComponent<Evberel.Components.Client.Icon>(17);
    __builder2.AddAttribute(18, "Markup", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
    @"<path fill=""currentColor"" d=""M12 2C6.486 2 2 6.486 2 12s4.486 10 10 10a9.954 9.954 0 0 0 3-.46v-2.13a7.946 7.946 0 0 1-3 .59c-4.411 0-8-3.589-8-8s3.589-8 8-8c3.35 0 6.22 2.072 7.41 5h2.13C20.261 4.947 16.468 2 12 2Zm-1 4v5.586l-3.707 3.707 1.414 1.414L13 12.414V6h-2Zm8.404 5v1.463c-.363.044-2.404.41-2.404 2.754 0 3.42 3.967 2.405 3.967 4.687 0 1.142-.773 1.17-.93 1.17-.143 0-1.084.072-1.084-1.676h-2.02c0 2.961 2.244 3.197 2.577 3.24V24h1.07v-1.361c.361-.043 2.406-.365 2.406-2.748 0-3.282-3.985-2.653-3.986-4.666 0-1.153.953-1.19 1.096-1.19.262 0 .884.222.884 1.627H23c0-2.689-2.175-3.109-2.518-3.172V11h-1.078Z""/>"
));
    __builder2.CloseComponent();
    __builder2.AddMarkupContent(19, "\r\n                    ");
    __builder2.OpenComponent<Evberel.Components.Client.Text>(20);
    __builder2.AddAttribute(21, "DisableMargin", true);
    __builder2.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        // The ?. makes a missing plan render an empty Text instead of throwing.
        __builder3.AddContent(23, PaymentPlan?.PaymentPlanName);
    }
    ));
    __builder2.CloseComponent();
    __builder2.CloseElement();
    __builder2.AddMarkupContent(24, "\r\n                ");
    __builder2.OpenComponent<Evberel.Components.Client.Icon>(25);
    __builder2.AddAttribute(26, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(18));
    // Chooses one of two path markups from the captured Accordion's IsExpanded, so the icon
    // follows the expand state each time the header fragment renders.
    __builder2.AddAttribute(27, "Markup", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
    _accordion.IsExpanded
                ? @"<path fill=""currentColor"" fill-rule=""evenodd"" d=""M21.531 17.031a.751.751 0 0 1-1.062 0L12 8.561l-8.469 8.47a.752.752 0 0 1-1.282-.531.751.751 0 0 1 .22-.531l9-9a.75.75 0 0 1 1.062 0l9 9a.75.75 0 0 1 0 1.062Z"" clip-rule=""evenodd""/>"
                : @"<path fill=""currentColor"" fill-rule=""evenodd"" d=""M2.469 6.969a.75.75 0 0 1 1.062 0L12 15.439l8.469-8.47a.75.75 0 1 1 1.062 1.062l-9 9a.75.75 0 0 1-1.062 0l-9-9a.75.75 0 0 1 0-1.062Z"" clip-rule=""evenodd""/>"
));
    __builder2.CloseComponent();
    __builder2.CloseElement();
    __builder2.CloseElement();
}
)
);
__builder.AddAttribute(28, "AdditionalAction", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
    __builder2.OpenElement(29, "div");
    __builder2.AddAttribute(30, "class", "d-flex flex-column");
    __builder2.AddAttribute(31, "b-vi5yuigjlb");
    // The fee block appears only for a positive fee; a fee of 0 or below leaves just the remove
    // button in this slot.
    if (PaymentPlan.AdminFeeBaseAndInclusive > decimal.Zero) {
        __builder2.OpenElement(32, "div");
        __builder2.AddAttribute(33, "b-vi5yuigjlb");
        __builder2.OpenComponent<Evberel.Components.Client.Text>(34);
        __builder2.AddAttribute(35, "DisableMargin", true);
        __builder2.AddAttribute(36, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography)10));
        __builder2.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            __builder3.OpenElement(38, "b");
            __builder3.AddAttribute(39, "b-vi5yuigjlb");
            // The asterisk is shown only while expanded: for a fee of 12.50 the collapsed line
            // shows the formatted 12.50, and the expanded line puts * in front of it.
            if (_accordion.IsExpanded && PaymentPlan.AdminFeeBaseAndInclusive > decimal.Zero) {
                __builder3.AddMarkupContent(40, "<span b-vi5yuigjlb>*</span>");
            }
            // Turning the decimal into display text is left to the injected ICultureProvider
            // rather than done with ToString here.
            __builder3.AddContent(41, _cultureProvider.FormatCurrency(PaymentPlan.AdminFeeBaseAndInclusive));
            __builder3.CloseElement();
        }
        )
        );
        __builder2.CloseComponent();
        __builder2.CloseElement();
    }
    __builder2.OpenElement(42, "div");
    __builder2.AddAttribute(43, "class", "d-flex justify-content-end w-100");
    __builder2.AddAttribute(44, "b-vi5yuigjlb");
    __builder2.OpenComponent<Evberel.Components.Client.Button>(45);
    // Wraps the parameterless OnPaymentPlanRemoved as a MouseEventArgs callback so the Button's
    // OnClick can raise it; the parent's callback takes no argument, so the mouse event data is
    // not passed on.
    __builder2.AddAttribute(46, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnPaymentPlanRemoved)));
    __builder2.AddAttribute(47, "ContentTypography", (Evberel.Components.Client.Typography)11);
    __builder2.AddAttribute(48, "CssClass", "d-flex p-0 m-0 bg-unset");
    __builder2.AddAttribute(49, "Variant", (Evberel.Components.Client.Variant)2);
    __builder2.AddAttribute(50, "Size", (Evberel.Components.Client.ButtonSize)0);
    __builder2.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        __builder3.AddContent(52, _localizer["remove"]);
    }
    ));
    __builder2.CloseComponent();
    __builder2.CloseElement();
    __builder2.CloseElement();
}
)
);
// An empty fragment is passed, so this slot adds no content between header and body.
__builder.AddAttribute(53, "UnderHeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
}
)
);
__builder.AddAttribute(54, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
    __builder2.OpenComponent<Evberel.Components.Client.AccordionItem>(55);
    __builder2.AddAttribute(56, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        // The list needs a plan, so a null PaymentPlan leaves the accordion body empty; otherwise
        // the list shows surcharge values and runs with PaymentReview set.
        if (PaymentPlan is not null)
        {
            __builder3.OpenElement(57, "div");
            __builder3.AddAttribute(58, "class", "col-md-8 col-12 g-0");
            __builder3.AddAttribute(59, "b-vi5yuigjlb");
            __builder3.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.Molecules.PaymentPlan.PaymentPlanList>(60);
            __builder3.AddAttribute(61, "PaymentPlan", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans.PaymentPlanResponse>(PaymentPlan));
            __builder3.AddAttribute(62, "ShowSurchargeValue", true);
            __builder3.AddAttribute(63, "PaymentReview", true);
            __builder3.CloseComponent();
            __builder3.CloseElement();
        }
    }
    )
    );
    __builder2.CloseComponent();
}
)
);
// Stores the rendered Accordion instance in _accordion once this tree is applied; the rest of the
// component reaches the Accordion only through this field.
__builder.AddComponentReferenceCapture(64, (__value) => {
_accordion = (Evberel.Components.Client.Accordion)__value;
}
);
__builder.CloseComponent();
    }
}
