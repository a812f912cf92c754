/*
 * Renders the order confirmation summary card: a localized title and a divider, then up to three
 * sections built from OrderInfo, namely guests with their lines, ticket lines, and extra lines.
 * Every line, and every addon under a guest or ticket line, is drawn by
 * ConfirmationOrderSummaryLine. Addons arrive as OrderLineAddon and are mapped through
 * ConvertToOrderLineInfo so the same line component can show them. The three _have flags decide
 * which sections exist and where Divider separators go, so dividers appear only between sections
 * that actually render.
 */
using System.Linq;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class ConfirmationOrderSummary : ComponentBase
{
    /// <summary>
    /// EditorRequired only gives a design-time warning when the parent leaves it out; at runtime a
    /// null OrderInfo makes every _have flag false, so only the title and the first divider render.
    /// </summary>
    [Parameter, EditorRequired]
    public OrderConfirmationInfo OrderInfo { get; set; }

    [Inject]
    private IStringLocalizer<ConfirmationOrderSummary> _localizer { get; set; }

    /// <summary>
    /// Each flag is true only for a non-null, non-empty collection, so a null list and an empty
    /// list both hide the section along with its leading divider. The flags are re-evaluated on
    /// every read, so they match OrderInfo as it stands during that render.
    /// </summary>
    private bool _haveGuests => OrderInfo?.Guests is not null && OrderInfo.Guests.Any();
    private bool _haveTickets => OrderInfo?.TicketLines is not null && OrderInfo.TicketLines.Any();
    private bool _haveExtraLines => OrderInfo?.ExtraLines is not null && OrderInfo.ExtraLines.Any();

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
// The whole summary sits inside one TextCard with vertical padding removed, and all sections go
// into its CardContent fragment.
__builder.OpenComponent<Evberel.Components.Client.TextCard>(0);
__builder.AddAttribute(1, "Class", "py-0");
__builder.AddAttribute(2, "CardContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
    __builder2.OpenElement(3, "div");
    __builder2.AddAttribute(4, "b-7khypcqk8o");
    __builder2.OpenElement(5, "div");
    __builder2.AddAttribute(6, "class", "w-100 d-flex justify-content-center");
    __builder2.AddAttribute(7, "b-7khypcqk8o");
    __builder2.OpenComponent<Evberel.Components.Client.Text>(8);
    __builder2.AddAttribute(9, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography)5));
    __builder2.AddAttribute(10, "Class", "pb-3");
    __builder2.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        __builder3.AddContent(12, _localizer["Order Summary"]);
    }
    ));
    __builder2.CloseComponent();
    __builder2.CloseElement();
    __builder2.AddMarkupContent(13, "\r\n            ");
    __builder2.OpenElement(14, "div");
    __builder2.AddAttribute(15, "class", "mb-3");
    __builder2.AddAttribute(16, "b-7khypcqk8o");
    __builder2.OpenComponent<Evberel.Components.Client.Divider>(17);
    __builder2.CloseComponent();
    __builder2.CloseElement();
    // Guest section: each guest gets its label and then its lines, and each line may be followed
    // by its addons.
    if (_haveGuests) {
        __builder2.OpenElement(18, "div");
        __builder2.AddAttribute(19, "class", "pb-5");
        __builder2.AddAttribute(20, "b-7khypcqk8o");
 foreach(var guest in OrderInfo.Guests) { 
            __builder2.OpenElement(21, "div");
            __builder2.AddAttribute(22, "class", "d-flex flex-column gap-2");
            __builder2.AddAttribute(23, "b-7khypcqk8o");
            __builder2.OpenComponent<Evberel.Components.Client.Text>(24);
            __builder2.AddAttribute(25, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.AddAttribute(26, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography)4));
            __builder2.AddAttribute(27, "Class", "text-capitalize pb-1");
            __builder2.AddAttribute(28, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // The text-capitalize class changes only how guest.Label is displayed, not the
                // string itself.
                __builder3.AddContent(29, guest.Label);
            }
            ));
            __builder2.CloseComponent();
 foreach (var line in guest.Lines){ 
                __builder2.OpenComponent<Evberel.Ecommerce.Client.Pages.Checkout.Components.ConfirmationOrderSummaryLine>(30);
                __builder2.AddAttribute(31, "Line", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Ecommerce.ViewModel.Shared.Models.OrderConfirmationLineInfo>(line));
                __builder2.CloseComponent();
 // AddonLineInfo is read without a null check, so each line is expected to carry a collection; an
 // empty one skips the Addons heading and the addon list.
 if (line.AddonLineInfo.Any()){ 
                    __builder2.OpenElement(32, "div");
                    __builder2.AddAttribute(33, "class", "pt-2");
                    __builder2.AddAttribute(34, "b-7khypcqk8o");
                    __builder2.OpenComponent<Evberel.Components.Client.Text>(35);
                    __builder2.AddAttribute(36, "DisableMargin", true);
                    __builder2.AddAttribute(37, "Typography", (Evberel.Components.Client.Typography)7);
                    __builder2.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(39, _localizer["Addons"]);
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
 foreach (var orderLineAddon in line.AddonLineInfo){ 
                        __builder2.OpenElement(40, "div");
                        __builder2.AddAttribute(41, "class", "py-1");
                        __builder2.AddAttribute(42, "b-7khypcqk8o");
                        __builder2.OpenComponent<Evberel.Ecommerce.Client.Pages.Checkout.Components.ConfirmationOrderSummaryLine>(43);
                        // Each addon is converted into a new OrderConfirmationLineInfo on every
                        // render so it can use the same line component as the line it belongs to.
                        __builder2.AddAttribute(44, "Line", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Ecommerce.ViewModel.Shared.Models.OrderConfirmationLineInfo>(ConvertToOrderLineInfo(orderLineAddon)));
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
 }
 } 
 // A rule goes between a guest's lines but not after the last one: with lines A, B and C, rules
 // follow A and B. The test compares with Last(), so any line that compares equal to the last one
 // also gets no rule, and Last() walks the list again for each line.
 if (line != guest.Lines.Last()) { 
                __builder2.AddMarkupContent(45, "<hr b-7khypcqk8o>");
 } 
 } 
            __builder2.CloseElement();
 // Guests follow the same pattern: the section divider follows every guest except one that
 // compares equal to the last guest.
 if (guest != OrderInfo.Guests.Last()) { 
            __builder2.AddMarkupContent(46, "<div class=\"confirmation-order-summary__divider my-4\" b-7khypcqk8o></div>");
 } 
 } 
        __builder2.CloseElement();
 } 
 if (_haveTickets) { 
 // The divider before tickets appears only when the guest section rendered; with no guests,
 // tickets come straight after the top divider.
 if (_haveGuests) { 
        __builder2.OpenElement(47, "div");
        __builder2.AddAttribute(48, "class", "mb-3");
        __builder2.AddAttribute(49, "b-7khypcqk8o");
        __builder2.OpenComponent<Evberel.Components.Client.Divider>(50);
        __builder2.CloseComponent();
        __builder2.CloseElement();
 } 
        __builder2.OpenElement(51, "div");
        __builder2.AddAttribute(52, "class", "pb-5");
        __builder2.AddAttribute(53, "b-7khypcqk8o");
 // Each ticket line is wrapped in py-2 and no rules separate ticket lines, unlike guest lines;
 // their Addons heading also uses a different Typography value and has no pt-2 wrapper.
 foreach (var line in OrderInfo.TicketLines) { 
            __builder2.OpenElement(54, "div");
            __builder2.AddAttribute(55, "class", "py-2");
            __builder2.AddAttribute(56, "b-7khypcqk8o");
            __builder2.OpenComponent<Evberel.Ecommerce.Client.Pages.Checkout.Components.ConfirmationOrderSummaryLine>(57);
            __builder2.AddAttribute(58, "Line", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Ecommerce.ViewModel.Shared.Models.OrderConfirmationLineInfo>(line));
            __builder2.CloseComponent();
            __builder2.CloseElement();
 if (line.AddonLineInfo.Any()) { 
                __builder2.OpenElement(59, "div");
                __builder2.AddAttribute(60, "b-7khypcqk8o");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(61);
                __builder2.AddAttribute(62, "Typography", (Evberel.Components.Client.Typography)4);
                __builder2.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(64, _localizer["Addons"]);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
 foreach (var addonLine in line.AddonLineInfo) { 
                    __builder2.OpenElement(65, "div");
                    __builder2.AddAttribute(66, "class", "py-2");
                    __builder2.AddAttribute(67, "b-7khypcqk8o");
                    __builder2.OpenComponent<Evberel.Ecommerce.Client.Pages.Checkout.Components.ConfirmationOrderSummaryLine>(68);
                    __builder2.AddAttribute(69, "Line", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Ecommerce.ViewModel.Shared.Models.OrderConfirmationLineInfo>(ConvertToOrderLineInfo(addonLine)));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
 } 
 } 
 } 
        __builder2.CloseElement();
 } 
 if (_haveExtraLines) { 
 // Extras get a leading divider when either earlier section rendered. For example, with no guests
 // but with tickets and extras, the order is title, divider, tickets, divider, Extras.
 if (_haveGuests || _haveTickets) { 
        __builder2.OpenElement(70, "div");
        __builder2.AddAttribute(71, "class", "mb-3");
        __builder2.AddAttribute(72, "b-7khypcqk8o");
        __builder2.OpenComponent<Evberel.Components.Client.Divider>(73);
        __builder2.CloseComponent();
        __builder2.CloseElement();
 } 
        __builder2.OpenElement(74, "div");
        __builder2.AddAttribute(75, "class", "pb-3");
        __builder2.AddAttribute(76, "b-7khypcqk8o");
        __builder2.OpenComponent<Evberel.Components.Client.Text>(77);
        __builder2.AddAttribute(78, "Typography", (Evberel.Components.Client.Typography)6);
        __builder2.AddAttribute(79, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            __builder3.OpenElement(80, "b");
            __builder3.AddAttribute(81, "b-7khypcqk8o");
            __builder3.AddContent(82, _localizer["Extras"]);
            __builder3.CloseElement();
        }
        ));
        __builder2.CloseComponent();
 // Extra lines are passed straight to the line component, and this component renders no addon list
 // for them.
 foreach (var line in OrderInfo.ExtraLines) { 
            __builder2.OpenElement(83, "div");
            __builder2.AddAttribute(84, "class", "py-2");
            __builder2.AddAttribute(85, "b-7khypcqk8o");
            __builder2.OpenComponent<Evberel.Ecommerce.Client.Pages.Checkout.Components.ConfirmationOrderSummaryLine>(86);
            __builder2.AddAttribute(87, "Line", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Ecommerce.ViewModel.Shared.Models.OrderConfirmationLineInfo>(line));
            __builder2.CloseComponent();
            __builder2.CloseElement();
 } 
        __builder2.CloseElement();
 } 
        __builder2.CloseElement();
}
)
);
__builder.CloseComponent();
    }
    /// <summary>
    /// Copies the six fields the line component needs from the addon: AddonName becomes
    /// ProductDescription, and every other OrderConfirmationLineInfo member keeps its default. A
    /// null addon throws on the first property read.
    /// </summary>
    private OrderConfirmationLineInfo ConvertToOrderLineInfo(OrderLineAddon addon)
    {
return new OrderConfirmationLineInfo
{
    Quantity = addon.Quantity,
    LineTotal = addon.LineTotal,
    ProductDescription = addon.AddonName,
    PaymentPlan = addon.PaymentPlan,
    FixedStartDate= addon.FixedStartDate,
    RentalPackage= addon.RentalPackage,
};
}
}
