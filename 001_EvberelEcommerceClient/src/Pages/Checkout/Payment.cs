/*
 * Builds the checkout payment page directly with RenderTreeBuilder, inside a checkout layout, and
 * lets an activity view choose between the loaded page and skeleton placeholders. The loaded page
 * reads the component's state fields (basket info, checkout response, payment settings, current
 * payments, enabled payment provider clients and several loading monitors). It turns them into a
 * basket summary, an optional contact form, a promo code card, a price breakdown, a payment type
 * picker, an optional billing address card, and terms with the pay button. User actions return
 * through EventCallback instances to handler methods of this class, which change those fields, and
 * the next render reads them again. The guest, payment plan owner, Afterpay, billing address and
 * terms components are captured as references so the handlers can reach them once they have
 * rendered.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Evberel.Components.Client;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.Client.Pages.Checkout.Components;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Enums;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.SEOModule.Shared.Client;
using Evberel.Ecommerce.Client.Pages.Shop.Session.Components;

namespace Evberel.Ecommerce.Client.Pages.Checkout
{
    public partial class Payment : ComponentBase
    {
        /// <summary>
        /// SVG path markup passed unchanged to the Icon component's Markup parameter for the stored
        /// value option. As a const it is one shared string for every render, and its inner quotes
        /// are escaped for C#, so an edit must keep that escaping intact.
        /// </summary>
        private const string StoredValueIcon = "<path fill=\"currentColor\" d=\"M12 24C5.372 24 0 18.628 0 12S5.372 0 12 0s12 5.372 12 12-5.372 12-12 12Zm0-17.092L6.908 12 12 17.092 17.092 12 12 6.908Z\" />";

        /// <summary>
        /// Shared markup: each credit card provider option and the online EFTPOS option pass this
        /// same string to Icon, so changing it changes all of them.
        /// </summary>
        private const string CardIcon = "<path fill=\"currentColor\" d=\"M22.096 0H.845C.393 0 .028.386.028.864v4.318h22.885V.864c0-.478-.365-.864-.817-.864ZM.028 18.136c0 .478.365.864.817.864h21.25c.453 0 .818-.386.818-.864V7.556H.028v10.58Zm14.788-4.965c0-.12.092-.216.205-.216h4.214c.112 0 .204.097.204.216v1.943a.21.21 0 0 1-.204.215H15.02a.21.21 0 0 1-.205-.215V13.17Z\" />";

        /// <summary>
        /// Used only by the Afterpay option's Icon.
        /// </summary>
        private const string AfterpayIcon = "<path fill=\"currentColor\" d=\"M22.315 4.87 18.98 2.96l-3.383-1.937c-2.236-1.282-5.03.328-5.03 2.91v.434c0 .241.124.463.337.579l1.57.896a.65.65 0 0 0 .974-.569V4.243c0-.51.55-.829.993-.578l3.084 1.773 3.074 1.764a.66.66 0 0 1 0 1.147l-3.074 1.763-3.084 1.774a.665.665 0 0 1-.993-.579v-.51c0-2.583-2.795-4.202-5.031-2.911L5.044 9.833 1.709 11.74c-2.245 1.292-2.245 4.54 0 5.83l3.335 1.91 3.383 1.936c2.236 1.282 5.03-.327 5.03-2.91v-.434a.653.653 0 0 0-.337-.578l-1.57-.896a.65.65 0 0 0-.974.568v1.031c0 .511-.55.83-.993.579L6.5 17.003 3.425 15.24a.66.66 0 0 1 0-1.147l3.074-1.764 3.084-1.773a.665.665 0 0 1 .993.578v.51c0 2.584 2.795 4.203 5.03 2.911l3.384-1.937 3.334-1.908c2.236-1.301 2.236-4.55-.01-5.84Z\"/>";

        /// <summary>
        /// Every OpenElement or OpenComponent must be matched by a CloseElement or CloseComponent
        /// on the same builder, in nesting order, or the render tree is malformed. The integer
        /// given to each call is the sequence number that Blazor's diff uses to match frames
        /// between renders, so each source position keeps one fixed literal. Nested lambdas cast to
        /// RenderFragment run only when the child component renders them. They read the fields at
        /// that moment, not when this method built the outer frame.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The SEO renderer is a top-level sibling of the layout, so it is emitted on every
            // render, whatever the basket or loading state.
            builder.OpenComponent<SEORenderer>(0);
            builder.AddAttribute(1, "Scope", "Index");
            builder.CloseComponent();

            builder.OpenComponent<EvberelTitle>(3);
            // The title's content is a lambda, so the localizer is asked for "Payment" each time
            // the title renders.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title => title.AddContent(5, (string)_localizer["Payment"])));
            builder.CloseComponent();

            // The checkout layout receives CheckoutStep.Review as its current step. Everything
            // below, down to the final CloseComponent, is its child content.
            builder.OpenComponent<EvberelCheckoutLayout>(7);
            builder.AddAttribute(8, "CheckoutStep", CheckoutStep.Review);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(layout =>
            {
                // ActivityStatusView receives _activityMonitor and three fragments named Loaded,
                // Loading and Initializing. Choosing between them is left to that component, so
                // the payment page below appears only when it renders Loaded.
                layout.OpenComponent<ActivityStatusView>(10);
                layout.AddAttribute(11, "Monitor", _activityMonitor);
                layout.AddAttribute(12, "Loaded", (RenderFragment)(loaded =>
                {
                    // With no basket info, the Loaded fragment renders nothing at all, not even
                    // the empty cart notice.
                    if (_basketInfo != null)
                    {
                        // An empty basket replaces the whole payment page with the empty cart view
                        // and a text-style Continue Shopping button linking to "/". No payment
                        // options, totals or pay button are built in this case.
                        if (_basketInfo.IsEmpty)
                        {
                            loaded.OpenComponent<EmptyCart>(13);
                            loaded.CloseComponent();

                            loaded.OpenElement(15, "div");
                            loaded.AddAttribute(16, "class", "d-flex my-5 justify-content-center");
                            loaded.OpenComponent<Button>(18);
                            loaded.AddAttribute(19, "Href", "/");
                            loaded.AddAttribute(20, "Variant", Variant.Text);
                            loaded.AddAttribute(21, "ChildContent", (RenderFragment)(button => button.AddContent(22, (string)_localizer["Continue Shopping"])));
                            loaded.CloseComponent();
                            loaded.CloseElement();
                        }
                        else
                        {
                            // Layout for a non-empty basket: a summary column, then the payment
                            // column, then the terms column, all inside one col g-0 container. The
                            // CloseElement for that container is the last call of this branch.
                            loaded.OpenElement(23, "div");
                            loaded.AddAttribute(24, "class", "col g-0");

                            loaded.OpenElement(26, "div");
                            loaded.AddAttribute(27, "class", "col-12 basket-summary-container");
                            // This bar follows _paymentMonitor, the same monitor that disables and
                            // adds a spinner to the pay button, so a payment in progress also
                            // shows above the basket summary.
                            loaded.OpenComponent<LoadingBar>(29);
                            loaded.AddAttribute(30, "Loading", _paymentMonitor.IsLoading);
                            loaded.CloseComponent();
                            // BasketSummary receives the basket plus the guest questionnaires from
                            // _checkoutResponse. Its three callbacks send line, guest and payment
                            // plan removals back to this page's handlers, and the summary
                            // re-renders from whatever those handlers leave in the fields.
                            loaded.OpenComponent<BasketSummary>(32);
                            loaded.AddAttribute(33, "BasketInfo", _basketInfo);
                            loaded.AddAttribute(34, "GuestQuestionnaires", _checkoutResponse.GuestQuestionnaires);
                            loaded.AddAttribute(35, "BasketLineRemoved", EventCallback.Factory.Create<LineType>(this, RemoveBasketLineItem));
                            // The summary reports a guest removal as a (Guid, bool) tuple. The
                            // lambda unpacks it, in the same order, into the two arguments
                            // RemoveGuestFromBasket takes.
                            loaded.AddAttribute(36, "GuestRemoved", EventCallback.Factory.Create<(Guid, bool)>(this, guest => RemoveGuestFromBasket(guest.Item1, guest.Item2)));
                            loaded.AddAttribute(37, "OnPaymentPlanRemoved", EventCallback.Factory.Create<string>(this, OnPaymentPlanRemoved));
                            loaded.CloseComponent();
                            loaded.CloseElement();

                            // The payment column holds, in order: the optional contact card, the
                            // optional promo card, the price breakdown, the payment type picker
                            // and the optional billing address card. Its CloseElement follows the
                            // billing address check.
                            loaded.OpenElement(39, "div");
                            loaded.AddAttribute(40, "class", "payment__payment-type-container");

                            // Capture order level guest information if required
                            if (_checkoutResponse is { HasLeadGuest: false })
                            {
                                // The property pattern fails when _checkoutResponse is null. The
                                // contact card therefore appears only for a loaded response that
                                // reports no lead guest.
                                loaded.OpenComponent<TextCard>(42);
                                loaded.AddAttribute(43, "Dark", true);
                                loaded.AddAttribute(44, "CardContent", (RenderFragment)(card =>
                                {
                                    card.OpenComponent<Text>(45);
                                    card.AddAttribute(46, "Typography", Typography.Body2);
                                    card.AddAttribute(47, "Class", "text-capitalize");
                                    card.AddAttribute(48, "ChildContent", (RenderFragment)(text => text.AddContent(49, (string)_localizer["Enter your contact details"])));
                                    card.CloseComponent();

                                    // The form is driven by _anonymousGuestOrderDetailsContext
                                    // instead of a Model, so field state and validation messages
                                    // live in that context. Each input's ValueExpression must
                                    // point at a property of the object that context tracks for
                                    // its messages to attach.
                                    card.OpenComponent<EditForm>(51);
                                    card.AddAttribute(52, "EditContext", _anonymousGuestOrderDetailsContext);
                                    card.AddAttribute(53, "ChildContent", (RenderFragment<EditContext>)(anonForm => form =>
                                    {
                                        // DataAnnotationsValidator hooks attribute-based
                                        // validation into the supplied EditContext. Without it,
                                        // the context runs no data-annotation checks on these four
                                        // fields.
                                        form.OpenComponent<DataAnnotationsValidator>(54);
                                        form.CloseComponent();

                                        form.OpenElement(56, "div");
                                        // The four inputs share one pattern. Value shows the
                                        // current property, ValueChanged writes the edited text
                                        // back into _anonymousGuestOrderDetails, and ValidateFor
                                        // plus ValueExpression name that same property so
                                        // validation attaches to it. A new field needs all of
                                        // these with its own property and fresh sequence numbers.
                                        form.OpenComponent<TextInput>(58);
                                        form.AddAttribute(59, "DisplayName", (string)_localizer["First Name"]);
                                        form.AddAttribute(60, "Required", true);
                                        form.AddAttribute(61, "ValidateFor", (Expression<Func<string>>)(() => _anonymousGuestOrderDetails.FirstName));
                                        form.AddAttribute(62, "Value", _anonymousGuestOrderDetails.FirstName);
                                        form.AddAttribute(63, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _anonymousGuestOrderDetails.FirstName = value));
                                        form.AddAttribute(64, "ValueExpression", (Expression<Func<string>>)(() => _anonymousGuestOrderDetails.FirstName));
                                        form.CloseComponent();
                                        form.CloseElement();

                                        form.OpenElement(66, "div");
                                        form.OpenComponent<TextInput>(68);
                                        form.AddAttribute(69, "DisplayName", (string)_localizer["Last Name"]);
                                        form.AddAttribute(70, "Required", true);
                                        form.AddAttribute(71, "ValidateFor", (Expression<Func<string>>)(() => _anonymousGuestOrderDetails.LastName));
                                        form.AddAttribute(72, "Value", _anonymousGuestOrderDetails.LastName);
                                        form.AddAttribute(73, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _anonymousGuestOrderDetails.LastName = value));
                                        form.AddAttribute(74, "ValueExpression", (Expression<Func<string>>)(() => _anonymousGuestOrderDetails.LastName));
                                        form.CloseComponent();
                                        form.CloseElement();

                                        form.OpenElement(76, "div");
                                        form.OpenComponent<TextInput>(78);
                                        form.AddAttribute(79, "DisplayName", (string)_localizer["Email Address"]);
                                        form.AddAttribute(80, "Required", true);
                                        form.AddAttribute(81, "ValidateFor", (Expression<Func<string>>)(() => _anonymousGuestOrderDetails.Email));
                                        form.AddAttribute(82, "Value", _anonymousGuestOrderDetails.Email);
                                        form.AddAttribute(83, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _anonymousGuestOrderDetails.Email = value));
                                        form.AddAttribute(84, "ValueExpression", (Expression<Func<string>>)(() => _anonymousGuestOrderDetails.Email));
                                        form.CloseComponent();
                                        form.CloseElement();

                                        form.OpenElement(86, "div");
                                        form.OpenComponent<TextInput>(88);
                                        // Confirm email is bound to its own property, and this
                                        // markup does not compare it with Email.
                                        form.AddAttribute(89, "DisplayName", (string)_localizer["Confirm Email Address"]);
                                        form.AddAttribute(90, "Required", true);
                                        form.AddAttribute(91, "ValidateFor", (Expression<Func<string>>)(() => _anonymousGuestOrderDetails.ConfirmEmail));
                                        form.AddAttribute(92, "Value", _anonymousGuestOrderDetails.ConfirmEmail);
                                        form.AddAttribute(93, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _anonymousGuestOrderDetails.ConfirmEmail = value));
                                        form.AddAttribute(94, "ValueExpression", (Expression<Func<string>>)(() => _anonymousGuestOrderDetails.ConfirmEmail));
                                        form.CloseComponent();
                                        form.CloseElement();
                                    }));
                                    // The renderer assigns this reference when it creates the
                                    // EditForm. _anonymousGuestOrderDetailsForm is therefore set
                                    // only after a render in which the response reported no lead
                                    // guest.
                                    card.AddComponentReferenceCapture(95, value => _anonymousGuestOrderDetailsForm = (EditForm)value);
                                    card.CloseComponent();
                                }));
                                loaded.CloseComponent();
                            }

                            if (_paymentSettings is { PromoCodeEntryEnabled: true })
                            {
                                // The promo card shows only when _paymentSettings is non-null and
                                // PromoCodeEntryEnabled is true. Its loading bar follows
                                // _promoCodeMonitor, separate from the payment and selection
                                // monitors.
                                loaded.OpenComponent<TextCard>(96);
                                loaded.AddAttribute(97, "Class", "pb-0");
                                loaded.AddAttribute(98, "Dark", true);
                                loaded.AddAttribute(99, "CardContent", (RenderFragment)(card =>
                                {
                                    card.OpenComponent<LoadingBar>(100);
                                    card.AddAttribute(101, "Loading", _promoCodeMonitor.IsLoading);
                                    card.CloseComponent();

                                    // Any mode other than Apply renders the remove layout.
                                    if (_promoCodeMode == PromoCodeMode.Apply)
                                    {
                                        card.OpenElement(102, "div");
                                        card.OpenComponent<Text>(104);
                                        card.AddAttribute(105, "Typography", Typography.Subtitle1);
                                        card.AddAttribute(106, "Class", "text-capitalize fw-bold");
                                        // Heading and placeholder both use the configured
                                        // PromoCodeLabel. For example, a label of "Voucher" is
                                        // inserted into the localized "Add {0}" format.
                                        card.AddAttribute(107, "ChildContent", (RenderFragment)(text => text.AddContent(108, (string)_localizer["Add {0}", _paymentSettings.PromoCodeLabel])));
                                        card.CloseComponent();
                                        card.OpenComponent<PromoCode>(110);
                                        card.AddAttribute(111, "PlaceHolder", _paymentSettings.PromoCodeLabel);
                                        card.AddAttribute(112, "ButtonText", (string)_localizer["APPLY"]);
                                        // In apply mode the input is editable and the button calls
                                        // ApplyPromoCode. _promoCode is two-way bound through
                                        // Value and ValueChanged, so the field holds the typed
                                        // text before any click handler runs.
                                        card.AddAttribute(113, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyPromoCode));
                                        card.AddAttribute(114, "Value", _promoCode);
                                        card.AddAttribute(115, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _promoCode = value));
                                        card.CloseComponent();
                                        card.CloseElement();
                                    }
                                    else
                                    {
                                        card.OpenElement(116, "div");
                                        card.OpenComponent<Text>(118);
                                        card.AddAttribute(119, "Typography", Typography.Subtitle1);
                                        card.AddAttribute(120, "Class", "text-capitalize fw-bold");
                                        card.AddAttribute(121, "ChildContent", (RenderFragment)(text => text.AddContent(122, (string)_localizer["Remove {0}", _paymentSettings.PromoCodeLabel])));
                                        card.CloseComponent();
                                        card.OpenComponent<PromoCode>(124);
                                        // Remove mode passes the same _promoCode with Readonly
                                        // set, and the button calls RemovePromoCode instead. The
                                        // heading uses the "Remove {0}" format with the label.
                                        card.AddAttribute(125, "Readonly", true);
                                        card.AddAttribute(126, "PlaceHolder", _paymentSettings.PromoCodeLabel);
                                        card.AddAttribute(127, "ButtonText", (string)_localizer["REMOVE"]);
                                        card.AddAttribute(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RemovePromoCode));
                                        card.AddAttribute(129, "Value", _promoCode);
                                        card.AddAttribute(130, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _promoCode = value));
                                        card.CloseComponent();
                                        card.CloseElement();
                                    }
                                }));
                                loaded.CloseComponent();
                            }

                            loaded.OpenComponent<TextCard>(131);
                            loaded.AddAttribute(132, "Dark", true);
                            loaded.AddAttribute(133, "CardContent", (RenderFragment)(card =>
                            {
                                // The price breakdown is a PaymentsList of PaymentLine children in
                                // a fixed order: subtotal, added taxes, surcharge, order total,
                                // payment plan summary, payments already made, and finally the
                                // total due now.
                                card.OpenComponent<PaymentsList>(134);
                                card.AddAttribute(135, "ChildContent", (RenderFragment)(list =>
                                {
                                    // This fragment runs when PaymentsList renders its child
                                    // content, not when the outer branch ran, so _basketInfo is
                                    // checked again at that time.
                                    if (_basketInfo != null)
                                    {
                                        // Cart Total
                                        list.OpenComponent<PaymentLine>(136);
                                        list.AddAttribute(137, "ChildContent", (RenderFragment)(line =>
                                        {
                                            line.OpenElement(138, "div");
                                            line.AddAttribute(139, "class", "d-flex flex-column gap-1 w-100");
                                            line.OpenElement(141, "div");
                                            line.AddAttribute(142, "class", "d-flex flex-row justify-content-between w-100");
                                            line.OpenComponent<Text>(144);
                                            line.AddAttribute(145, "DisableMargin", true);
                                            line.AddAttribute(146, "Typography", Typography.Body1);
                                            line.AddAttribute(147, "ChildContent", (RenderFragment)(text => text.AddContent(148, (string)_localizer["Subtotal"])));
                                            line.CloseComponent();
                                            line.OpenComponent<Text>(150);
                                            line.AddAttribute(151, "DisableMargin", true);
                                            line.AddAttribute(152, "Typography", Typography.Body1);
                                            // The subtotal is _basketInfo.Total formatted by
                                            // _cultureProvider. The caption below states that this
                                            // amount includes the savings rather than listing them
                                            // as a deduction.
                                            line.AddAttribute(153, "ChildContent", (RenderFragment)(text => text.AddContent(154, _cultureProvider.FormatCurrency(_basketInfo.Total))));
                                            line.CloseComponent();
                                            line.CloseElement();

                                            // Savings of zero or less produce no caption. Savings
                                            // of 12.50, for example, give the localized "Includes
                                            // Savings of {0}" with 12.50 formatted by
                                            // _cultureProvider.
                                            if (_basketInfo.Savings > decimal.Zero)
                                            {
                                                line.OpenElement(155, "span");
                                                line.AddAttribute(156, "class", "evberel-text--success");
                                                line.OpenComponent<Text>(158);
                                                line.AddAttribute(159, "Typography", Typography.Caption);
                                                line.AddAttribute(160, "DisableMargin", true);
                                                line.AddAttribute(161, "ChildContent", (RenderFragment)(text => text.AddContent(162, (string)_localizer["Includes Savings of {0}", _cultureProvider.FormatCurrency(_basketInfo.Savings)])));
                                                line.CloseComponent();
                                                line.CloseElement();
                                            }
                                            line.CloseElement();
                                        }));
                                        list.CloseComponent();

                                        // Order Level Tax
                                        if (_checkoutResponse.AddedTaxInfos.Any())
                                        {
                                            // One PaymentLine holds every added tax, as one row
                                            // per entry in AddedTaxInfos. An empty list fails
                                            // Any(), so no empty line is drawn.
                                            list.OpenComponent<PaymentLine>(163);
                                            list.AddAttribute(164, "ChildContent", (RenderFragment)(line =>
                                            {
                                                line.OpenElement(165, "div");
                                                line.AddAttribute(166, "class", "d-flex flex-column gap-1 w-100");
                                                // Every pass of this loop reuses the same sequence
                                                // numbers, so Blazor matches rows by position. A tax
                                                // added or removed in the middle makes the following
                                                // rows re-render in place rather than move.
                                                foreach (var addedTax in _checkoutResponse.AddedTaxInfos)
                                                {
                                                    line.OpenElement(168, "div");
                                                    line.AddAttribute(169, "class", "d-flex justify-content-between");
                                                    line.OpenComponent<Text>(171);
                                                    line.AddAttribute(172, "DisableMargin", true);
                                                    // Each tax's DisplayName goes through the localizer
                                                    // as the argument of the format key "{0}", and its
                                                    // Amount goes through _cultureProvider.
                                                    line.AddAttribute(173, "ChildContent", (RenderFragment)(text => text.AddContent(174, (string)_localizer["{0}", addedTax.DisplayName])));
                                                    line.CloseComponent();
                                                    line.OpenComponent<Text>(176);
                                                    line.AddAttribute(177, "DisableMargin", true);
                                                    line.AddAttribute(178, "ChildContent", (RenderFragment)(text => text.AddContent(179, _cultureProvider.FormatCurrency(addedTax.Amount))));
                                                    line.CloseComponent();
                                                    line.CloseElement();
                                                }
                                                line.CloseElement();
                                            }));
                                            list.CloseComponent();
                                        }

                                        // Surcharge
                                        if (_showSurchargeInfo)
                                        {
                                            // Whether this line shows depends on
                                            // _showSurchargeInfo, not on the rate itself. It shows
                                            // SurchargeRate as a percentage and the order-wide
                                            // OrderTotalSurchargeAmountBaseAndInclusive; for
                                            // example, a rate of 1.5 is rendered into the format
                                            // as "1.5".
                                            list.OpenComponent<PaymentLine>(180);
                                            list.AddAttribute(181, "ChildContent", (RenderFragment)(line =>
                                            {
                                                line.OpenComponent<Text>(182);
                                                line.AddAttribute(183, "DisableMargin", true);
                                                line.AddAttribute(184, "ChildContent", (RenderFragment)(text => text.AddContent(185, (string)_localizer["Total Credit/Debit Card surcharge on order @ {0}%", _checkoutResponse.SurchargeRate])));
                                                line.CloseComponent();
                                                line.OpenComponent<Text>(187);
                                                line.AddAttribute(188, "DisableMargin", true);
                                                line.AddAttribute(189, "ChildContent", (RenderFragment)(text => text.AddContent(190, _cultureProvider.FormatCurrency(_checkoutResponse.OrderTotalSurchargeAmountBaseAndInclusive))));
                                                line.CloseComponent();
                                            }));
                                            list.CloseComponent();
                                        }

                                        // Order Total
                                        list.OpenComponent<PaymentLine>(191);
                                        // The order total shows
                                        // _checkoutResponse.OrderTotalWithSurcharge, a value taken
                                        // from the response. It is not summed here from the
                                        // subtotal, tax and surcharge lines above.
                                        list.AddAttribute(192, "ChildContent", (RenderFragment)(line =>
                                        {
                                            line.OpenElement(193, "div");
                                            line.AddAttribute(194, "class", "d-flex flex-column gap-1 w-100");
                                            line.OpenElement(196, "div");
                                            line.AddAttribute(197, "class", "d-flex flex-row justify-content-between w-100");
                                            line.OpenComponent<Text>(199);
                                            line.AddAttribute(200, "DisableMargin", true);
                                            line.AddAttribute(201, "Typography", Typography.Body1);
                                            line.AddAttribute(202, "ChildContent", (RenderFragment)(text => text.AddContent(203, (string)_localizer["Order Total"])));
                                            line.CloseComponent();
                                            line.OpenComponent<Text>(205);
                                            line.AddAttribute(206, "DisableMargin", true);
                                            line.AddAttribute(207, "Typography", Typography.Body1);
                                            line.AddAttribute(208, "ChildContent", (RenderFragment)(text => text.AddContent(209, _cultureProvider.FormatCurrency(_checkoutResponse.OrderTotalWithSurcharge))));
                                            line.CloseComponent();
                                            line.CloseElement();

                                            // Included taxes appear only as captions under the
                                            // order total, one per entry, each worded as already
                                            // included in it. An empty IncludedTaxInfos adds
                                            // nothing.
                                            foreach (var includedTax in _checkoutResponse.IncludedTaxInfos)
                                            {
                                                line.OpenComponent<Text>(210);
                                                line.AddAttribute(211, "Typography", Typography.Caption);
                                                line.AddAttribute(212, "DisableMargin", true);
                                                line.AddAttribute(213, "ChildContent", (RenderFragment)(text => text.AddContent(214, (string)_localizer["Includes {0} of {1}", includedTax.DisplayName, _cultureProvider.FormatCurrency(includedTax.Amount)])));
                                                line.CloseComponent();
                                            }
                                            line.CloseElement();
                                        }));
                                        list.CloseComponent();

                                        if (_paymentPlansPresent)
                                        {
                                            // The plan summary takes its totals and installments
                                            // from _checkoutResponse. Its surcharge rate and
                                            // future-installment surcharge come from
                                            // _checkoutResponse.BasketInfo, not from the
                                            // _basketInfo field used for the subtotal.
                                            list.OpenComponent<PaymentLine>(215);
                                            list.AddAttribute(216, "ChildContent", (RenderFragment)(line =>
                                            {
                                                line.OpenElement(217, "div");
                                                line.AddAttribute(218, "class", "d-flex flex-column w-100");
                                                line.OpenComponent<PaymentPlanSummary>(220);
                                                line.AddAttribute(221, "TotalPaymentPlanCost", _checkoutResponse.TotalToBePaidViaPaymentPlan);
                                                line.AddAttribute(222, "InstallmentSummaries", _checkoutResponse.PaymentPlanInstallmentSummaries);
                                                line.AddAttribute(223, "SurchargeRate", (decimal?)_checkoutResponse.BasketInfo.SurchargeRate);
                                                line.AddAttribute(224, "SurchargeAmount", _checkoutResponse.BasketInfo.FutureInstallmentsSurchargeFullAmount);
                                                line.CloseComponent();
                                                line.CloseElement();
                                            }));
                                            list.CloseComponent();
                                        }

                                        // The payments section needs _currentPayments to be
                                        // non-null and to hold at least one entry. Each payment
                                        // becomes a row of its Description, passed to the
                                        // localizer as a key, and its Amount formatted by
                                        // _cultureProvider.
                                        if (_currentPayments != null && _currentPayments.Any())
                                        {
                                            list.OpenComponent<PaymentLine>(225);
                                            list.AddAttribute(226, "ChildContent", (RenderFragment)(line =>
                                            {
                                                line.OpenElement(227, "div");
                                                line.AddAttribute(228, "class", "d-flex flex-column gap-1 w-100");
                                                line.OpenComponent<Text>(230);
                                                line.AddAttribute(231, "DisableMargin", true);
                                                line.AddAttribute(232, "Typography", Typography.Body1);
                                                line.AddAttribute(233, "ChildContent", (RenderFragment)(text => text.AddContent(234, (string)_localizer["Payments"])));
                                                line.CloseComponent();
                                                foreach (var payment in _currentPayments)
                                                {
                                                    line.OpenElement(235, "div");
                                                    line.AddAttribute(236, "class", "d-flex flex-row justify-content-between w-100");
                                                    line.OpenComponent<Text>(238);
                                                    line.AddAttribute(239, "DisableMargin", true);
                                                    line.AddAttribute(240, "ChildContent", (RenderFragment)(text => text.AddContent(241, (string)_localizer[payment.Description])));
                                                    line.CloseComponent();
                                                    line.OpenComponent<Text>(243);
                                                    line.AddAttribute(244, "DisableMargin", true);
                                                    line.AddAttribute(245, "ChildContent", (RenderFragment)(text => text.AddContent(246, _cultureProvider.FormatCurrency(payment.Amount))));
                                                    line.CloseComponent();
                                                    line.CloseElement();
                                                }
                                                line.CloseElement();
                                            }));
                                            list.CloseComponent();
                                        }

                                        // Total Due Now
                                        list.OpenComponent<PaymentLine>(247);
                                        // Only this PaymentLine sets Last. flex-column stacks its
                                        // amount row, the optional surcharge caption and the
                                        // optional owner form.
                                        list.AddAttribute(248, "Last", true);
                                        list.AddAttribute(249, "Class", "flex-column");
                                        list.AddAttribute(250, "ChildContent", (RenderFragment)(line =>
                                        {
                                            line.OpenElement(251, "div");
                                            line.AddAttribute(252, "class", "d-flex flex-column gap-1 w-100");
                                            line.OpenElement(254, "div");
                                            line.AddAttribute(255, "class", "d-flex flex-row justify-content-between w-100");
                                            line.OpenElement(257, "div");
                                            line.AddAttribute(258, "class", "d-flex gap-2 align-items-center");
                                            line.OpenComponent<Text>(260);
                                            line.AddAttribute(261, "DisableMargin", true);
                                            line.AddAttribute(262, "Typography", Typography.Body1);
                                            line.AddAttribute(263, "ChildContent", (RenderFragment)(text => text.AddContent(264, (string)_localizer["Total Due Now"])));
                                            line.CloseComponent();
                                            line.CloseElement();
                                            line.OpenComponent<Text>(266);
                                            line.AddAttribute(267, "DisableMargin", true);
                                            line.AddAttribute(268, "Typography", Typography.Body1);
                                            // With payment plans the figure is
                                            // _checkoutResponse.OutstandingBalanceDueNow; without
                                            // them it is _outstandingBalance. The two are never
                                            // combined, and only _paymentPlansPresent decides
                                            // which one is shown.
                                            line.AddAttribute(269, "ChildContent", (RenderFragment)(text => text.AddContent(270, _cultureProvider.FormatCurrency(_paymentPlansPresent ? _checkoutResponse.OutstandingBalanceDueNow : _outstandingBalance))));
                                            line.CloseComponent();
                                            line.CloseElement();

                                            // Shown only when _showDueNowSurcharge is set. The
                                            // rate is inserted as-is, and
                                            // DueNowSurchargeFullAmount follows a literal dollar
                                            // sign in the format text instead of going through
                                            // _cultureProvider like the other amounts.
                                            if (_showDueNowSurcharge)
                                            {
                                                line.OpenComponent<Text>(271);
                                                line.AddAttribute(272, "Typography", Typography.Overline);
                                                line.AddAttribute(273, "ChildContent", (RenderFragment)(text => text.AddContent(274, (string)_localizer["Includes Credit/Debit Card surcharge @{0}% of ${1}", _checkoutResponse.SurchargeRate, _checkoutResponse.DueNowSurchargeFullAmount])));
                                                line.CloseComponent();
                                            }
                                            line.CloseElement();

                                            // The owner form appears only when a plan is present,
                                            // its guest details are not all valid, and a buyer
                                            // exists. IsAuthenticatedUser is bound to
                                            // _leadGuestSet, the same flag that gates the stored
                                            // value option and drives Anonymous on the terms.
                                            if (_paymentPlansPresent && !_paymentPlanGuestAllDetailsValid && _paymentPlanBuyer != null)
                                            {
                                                line.OpenElement(275, "div");
                                                line.AddAttribute(276, "class", "mt-2");
                                                line.OpenComponent<TextCard>(278);
                                                line.AddAttribute(279, "Class", "card__content--border-radius pb-0");
                                                line.AddAttribute(280, "CardContent", (RenderFragment)(ownerCard =>
                                                {
                                                    ownerCard.OpenComponent<Text>(281);
                                                    ownerCard.AddAttribute(282, "Class", "fw-bold");
                                                    ownerCard.AddAttribute(283, "ChildContent", (RenderFragment)(text => text.AddContent(284, (string)_localizer["Payment Plan Owner Details"])));
                                                    ownerCard.CloseComponent();
                                                    ownerCard.OpenComponent<GuestDetailsCaptureForm>(286);
                                                    ownerCard.AddAttribute(287, "Guest", _paymentPlanBuyer);
                                                    ownerCard.AddAttribute(288, "IsAuthenticatedUser", _leadGuestSet);
                                                    ownerCard.AddComponentReferenceCapture(289, value => _guestDetailsCaptureForm = (GuestDetailsCaptureForm)value);
                                                    ownerCard.CloseComponent();
                                                }));
                                                line.CloseComponent();
                                                line.CloseElement();
                                            }
                                        }));
                                        list.CloseComponent();
                                    }
                                }));
                                card.CloseComponent();
                            }));
                            loaded.CloseComponent();

                            // The payment type picker is a RadioCard keyed by PaymentType. Its
                            // children are a loading bar, the stored value option with its
                            // expander, and then the options built from the enabled provider
                            // clients.
                            loaded.OpenComponent<RadioCard<PaymentType>>(291);
                            loaded.AddAttribute(292, "Class", "pt-0");
                            loaded.AddAttribute(293, "Title", (string)_localizer["Select Payment Type"]);
                            loaded.AddAttribute(294, "Dark", true);
                            // IsSelected compares each option's PaymentType with
                            // _activePaymentType, so every option with that value looks selected;
                            // two card clients sharing one PaymentType would both match. Choosing
                            // an option calls SetPaymentType with that option's Property.
                            loaded.AddAttribute(295, "IsSelected", (Func<PaymentType, bool>)(paymentType => paymentType == _activePaymentType));
                            loaded.AddAttribute(296, "OptionSelected", EventCallback.Factory.Create<PaymentType>(this, SetPaymentType));
                            loaded.AddAttribute(297, "ChildContent", (RenderFragment)(options =>
                            {
                                // Payment Methods
                                options.OpenElement(298, "div");
                                options.AddAttribute(299, "class", "pb-2");
                                options.OpenComponent<LoadingBar>(301);
                                // This bar shows while either a payment type change is loading or
                                // a payment is processing.
                                options.AddAttribute(302, "Loading", _paymentSelectionMonitor.IsLoading || _isProcessing);
                                options.AddAttribute(303, "ContainerClass", "evberel-card--dark");
                                options.CloseComponent();
                                options.CloseElement();

                                // Stored Value Payment
                                if (_enableStoredValuePayment && _leadGuestSet)
                                {
                                    // Stored value needs both the feature flag and a lead guest.
                                    // It is offered when the balance is above zero or a stored
                                    // value payment is already applied. With a balance of 0 and a
                                    // payment of 20 applied, the option still shows, along with
                                    // its Remove button.
                                    var showStoredValueBalance = (_storedValueBalance > decimal.Zero) || _currentPayments.Any(p => p.PaymentType == PaymentType.StoredValue);
                                    if (showStoredValueBalance)
                                    {
                                        // Sums every applied stored value payment: payments of 10
                                        // and 5 give 15, which is shown as "Amount" only when
                                        // above zero.
                                        var storedValuePaymentAmount = _currentPayments.Where(cp => cp.PaymentType == PaymentType.StoredValue)
                                            .Sum(cp => cp.Amount);

                                        options.OpenComponent<RadioCardOption<PaymentType>>(304);
                                        options.AddAttribute(305, "Property", PaymentType.StoredValue);
                                        // The option is disabled while _isProcessing is set, as
                                        // are the card and EFTPOS options, so the selection cannot
                                        // change during a payment.
                                        options.AddAttribute(306, "Disabled", _isProcessing);
                                        options.AddAttribute(307, "ChildContent", (RenderFragment)(option =>
                                        {
                                            option.OpenComponent<Icon>(308);
                                            option.AddAttribute(309, "Markup", StoredValueIcon);
                                            option.CloseComponent();

                                            option.OpenElement(311, "div");
                                            option.AddAttribute(312, "class", "ms-4 text-capitalize w-100");
                                            option.OpenElement(314, "div");
                                            option.AddAttribute(315, "class", "d-flex justify-content-between text-nowrap");
                                            option.OpenElement(317, "div");
                                            option.OpenComponent<Text>(319);
                                            option.AddAttribute(320, "Typography", Typography.Subtitle1);
                                            option.AddAttribute(321, "Class", "m-0");
                                            option.AddAttribute(322, "ChildContent", (RenderFragment)(text => text.AddContent(323, _storedValueName)));
                                            option.CloseComponent();
                                            if (storedValuePaymentAmount > decimal.Zero)
                                            {
                                                option.OpenComponent<Text>(324);
                                                option.AddAttribute(325, "Typography", Typography.Subtitle1);
                                                option.AddAttribute(326, "Class", "m-0");
                                                option.AddAttribute(327, "ChildContent", (RenderFragment)(text =>
                                                {
                                                    text.OpenElement(328, "span");
                                                    text.AddAttribute(329, "class", "text-evberel-mid");
                                                    text.AddContent(331, (string)_localizer["Amount {0}", _cultureProvider.FormatCurrency(storedValuePaymentAmount)]);
                                                    text.CloseElement();
                                                }));
                                                option.CloseComponent();
                                            }
                                            // The balance text depends on the separate
                                            // _displayStoredValueBalance flag, independently of
                                            // the amount text above it.
                                            if (_displayStoredValueBalance)
                                            {
                                                option.OpenComponent<Text>(332);
                                                option.AddAttribute(333, "Typography", Typography.Subtitle1);
                                                option.AddAttribute(334, "Class", "m-0");
                                                option.AddAttribute(335, "ChildContent", (RenderFragment)(text =>
                                                {
                                                    text.OpenElement(336, "span");
                                                    text.AddAttribute(337, "class", "text-evberel-mid");
                                                    text.AddContent(339, (string)_localizer["Balance {0}", _cultureProvider.FormatCurrency(_storedValueBalance)]);
                                                    text.CloseElement();
                                                }));
                                                option.CloseComponent();
                                            }
                                            option.CloseElement();
                                            // Remove appears only while a stored value payment is
                                            // applied. The button calls RemoveStoredValuePayment
                                            // with no amount or payment identity.
                                            if (_currentPayments.Any(w => w.PaymentType == PaymentType.StoredValue))
                                            {
                                                option.OpenElement(340, "div");
                                                option.OpenComponent<Button>(342);
                                                option.AddAttribute(343, "Variant", Variant.Text);
                                                option.AddAttribute(344, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveStoredValuePayment()));
                                                option.AddAttribute(345, "ChildContent", (RenderFragment)(button => button.AddContent(346, (string)_localizer["Remove"])));
                                                option.CloseComponent();
                                                option.CloseElement();
                                            }
                                            option.CloseElement();
                                            option.CloseElement();
                                        }));
                                        options.CloseComponent();

                                        // The capture panel is open only while StoredValue is the
                                        // active type. It receives the balance, the name and the
                                        // response's OutstandingBalanceDueNow, and it reports the
                                        // chosen amount through Pay to HandlePayWithStoredValue.
                                        options.OpenComponent<AnimatedExpander>(347);
                                        options.AddAttribute(348, "Open", _activePaymentType == PaymentType.StoredValue);
                                        options.AddAttribute(349, "ChildContent", (RenderFragment)(expander =>
                                        {
                                            expander.OpenElement(350, "div");
                                            expander.AddAttribute(351, "class", "mb-3");
                                            expander.OpenComponent<StoredValuePaymentCapture>(353);
                                            expander.AddAttribute(354, "StoredValueBalance", _storedValueBalance);
                                            expander.AddAttribute(355, "StoredValueName", _storedValueName);
                                            expander.AddAttribute(356, "OutstandingBalance", _checkoutResponse.OutstandingBalanceDueNow);
                                            expander.AddAttribute(357, "Pay", EventCallback.Factory.Create<decimal>(this, HandlePayWithStoredValue));
                                            expander.CloseComponent();
                                            expander.CloseElement();
                                        }));
                                        options.CloseComponent();
                                    }
                                }

                                // Other Payment Methods
                                foreach (var paymentProviderClient in _enabledPaymentProviderClients)
                                {
                                    // Card options are matched on provider type, not payment
                                    // type, and need no availability flag. Every enabled card
                                    // provider client therefore gets its own card option, whatever its
                                    // payment type. The other two branches are matched on payment
                                    // type and also need their availability flag.
                                    if (paymentProviderClient.PaymentProviderType == PaymentProviderType.CreditCard)
                                    {
                                        // Property is the client's own PaymentType, and TestId
                                        // comes from GetPaymentProviderOptionTestID for that
                                        // client. Each card option therefore takes both values
                                        // from its own provider client.
                                        options.OpenComponent<RadioCardOption<PaymentType>>(358);
                                        options.AddAttribute(359, "Property", paymentProviderClient.PaymentType);
                                        options.AddAttribute(360, "Disabled", _isProcessing);
                                        options.AddAttribute(361, "TestId", GetPaymentProviderOptionTestID(paymentProviderClient));
                                        options.AddAttribute(362, "ChildContent", (RenderFragment)(option =>
                                        {
                                            option.OpenElement(363, "div");
                                            option.AddAttribute(364, "class", "pt-1");
                                            option.OpenComponent<Icon>(366);
                                            option.AddAttribute(367, "Markup", CardIcon);
                                            option.CloseComponent();
                                            option.CloseElement();

                                            option.OpenElement(369, "div");
                                            option.AddAttribute(370, "class", "ms-4 text-capitalize w-100");
                                            option.OpenElement(372, "div");
                                            option.AddAttribute(373, "class", "d-flex flex-column flex-md-row justify-content-md-between");
                                            option.OpenElement(375, "div");
                                            option.OpenComponent<Text>(377);
                                            option.AddAttribute(378, "Typography", Typography.Subtitle1);
                                            option.AddAttribute(379, "DisableMargin", true);
                                            option.AddAttribute(380, "ChildContent", (RenderFragment)(text =>
                                            {
                                                // With several card providers enabled, each option
                                                // shows its client's localized Description so the
                                                // options can be told apart. Otherwise the generic
                                                // "Credit/Debit Card" label is used.
                                                if (_multipleCreditCardProvidersEnabled)
                                                {
                                                    text.AddContent(381, (string)_localizer[paymentProviderClient.Description]);
                                                }
                                                else
                                                {
                                                    text.AddContent(382, (string)_localizer["Credit/Debit Card"]);
                                                }
                                            }));
                                            option.CloseComponent();
                                            option.CloseElement();

                                            // The note appears only for a positive SurchargeRate.
                                            // It shows PersistedDueNowSurchargeFullAmount, not the
                                            // DueNowSurchargeFullAmount used in the due-now
                                            // caption, again after a literal dollar sign.
                                            if (_checkoutResponse.SurchargeRate > decimal.Zero)
                                            {
                                                option.OpenElement(383, "div");
                                                option.AddAttribute(384, "class", "d-flex align-items-center");
                                                option.OpenComponent<Text>(386);
                                                option.AddAttribute(387, "DisableMargin", true);
                                                option.AddAttribute(388, "Typography", Typography.Overline);
                                                option.AddAttribute(389, "Class", "text-transform-none");
                                                option.AddAttribute(390, "ChildContent", (RenderFragment)(text =>
                                                {
                                                    text.OpenElement(391, "span");
                                                    text.AddAttribute(392, "class", "text-evberel-mid");
                                                    text.AddContent(394, (string)_localizer["Credit/Debit Card surcharge ${0}", _checkoutResponse.PersistedDueNowSurchargeFullAmount]);
                                                    text.CloseElement();
                                                }));
                                                option.CloseComponent();
                                                option.CloseElement();
                                            }
                                            option.CloseElement();

                                            // Errors are looked up by PaymentType in
                                            // _paymentProviderErrors, and the same lookup feeds
                                            // the Afterpay and EFTPOS options. An error stored
                                            // under a type shows on every option of that type.
                                            if (_paymentProviderErrors.ContainsKey(paymentProviderClient.PaymentType))
                                            {
                                                option.OpenElement(395, "div");
                                                option.AddAttribute(396, "class", "text-danger");
                                                option.OpenComponent<Text>(398);
                                                option.AddAttribute(399, "Typography", Typography.Caption);
                                                option.AddAttribute(400, "Class", "ms-0 text-danger");
                                                option.AddAttribute(401, "ChildContent", (RenderFragment)(text => text.AddContent(402, _paymentProviderErrors[paymentProviderClient.PaymentType])));
                                                option.CloseComponent();
                                                option.CloseElement();
                                            }
                                            option.CloseElement();
                                        }));
                                        options.CloseComponent();
                                    }
                                    else if (paymentProviderClient.PaymentType == PaymentType.Afterpay && _afterpayAvailable)
                                    {
                                        // Afterpay is listed only when its provider client is
                                        // enabled and _afterpayAvailable is true. Inside this
                                        // branch that flag is true, so Disabled reduces to
                                        // _isProcessing.
                                        options.OpenComponent<RadioCardOption<PaymentType>>(403);
                                        options.AddAttribute(404, "Property", PaymentType.Afterpay);
                                        options.AddAttribute(405, "Disabled", !_afterpayAvailable || _isProcessing);
                                        options.AddAttribute(406, "ChildContent", (RenderFragment)(option =>
                                        {
                                            option.OpenElement(407, "div");
                                            option.OpenElement(409, "div");
                                            option.AddAttribute(410, "class", "d-flex flex-row");
                                            option.OpenElement(412, "div");
                                            option.AddAttribute(413, "class", "pt-2");
                                            option.OpenComponent<Icon>(415);
                                            option.AddAttribute(416, "Markup", AfterpayIcon);
                                            option.CloseComponent();
                                            option.CloseElement();
                                            option.OpenElement(418, "div");
                                            option.OpenComponent<Text>(420);
                                            option.AddAttribute(421, "Typography", Typography.Subtitle1);
                                            option.AddAttribute(422, "Class", "m-0 ms-4 text-capitalize");
                                            option.AddAttribute(423, "ChildContent", (RenderFragment)(text =>
                                            {
                                                text.OpenComponent<AfterPayContent>(424);
                                                // AfterPayContent always receives
                                                // _outstandingBalance as the price, with
                                                // CheckValidRange set. This differs from the due-now
                                                // line, which switches to the response value when
                                                // plans are present.
                                                text.AddAttribute(425, "ProductPrice", _outstandingBalance);
                                                text.AddAttribute(426, "CheckValidRange", true);
                                                text.CloseComponent();
                                            }));
                                            option.CloseComponent();
                                            option.CloseElement();
                                            option.CloseElement();

                                            if (_paymentProviderErrors.ContainsKey(paymentProviderClient.PaymentType))
                                            {
                                                option.OpenElement(427, "div");
                                                option.AddAttribute(428, "class", "text-danger");
                                                option.OpenComponent<Text>(430);
                                                option.AddAttribute(431, "Typography", Typography.Caption);
                                                option.AddAttribute(432, "Class", "m-md-5 ms-0 text-danger");
                                                option.AddAttribute(433, "ChildContent", (RenderFragment)(text => text.AddContent(434, _paymentProviderErrors[paymentProviderClient.PaymentType])));
                                                option.CloseComponent();
                                                option.CloseElement();
                                            }
                                            option.CloseElement();
                                        }));
                                        options.CloseComponent();

                                        // The details panel is open while Afterpay is active, and
                                        // its Opened callback runs AfterpayDetailsOpened. The
                                        // capture form receives _afterpaybuyer and _countries, and
                                        // the renderer stores it in _afterpayDetailsForm when it
                                        // creates it.
                                        options.OpenComponent<AnimatedExpander>(436);
                                        options.AddAttribute(437, "Open", _activePaymentType == PaymentType.Afterpay);
                                        options.AddAttribute(438, "Opened", EventCallback.Factory.Create(this, AfterpayDetailsOpened));
                                        options.AddAttribute(439, "ChildContent", (RenderFragment)(expander =>
                                        {
                                            expander.OpenComponent<TextCard>(440);
                                            expander.AddAttribute(441, "Class", "card__content--border-radius my-2");
                                            expander.AddAttribute(442, "CardContent", (RenderFragment)(detailsCard =>
                                            {
                                                detailsCard.OpenComponent<Text>(443);
                                                detailsCard.AddAttribute(444, "Class", "fw-bold");
                                                detailsCard.AddAttribute(445, "ChildContent", (RenderFragment)(text => text.AddContent(446, (string)_localizer["Afterpay Details"])));
                                                detailsCard.CloseComponent();
                                                detailsCard.OpenComponent<AfterpayDetailsCaptureForm>(448);
                                                detailsCard.AddAttribute(449, "Guest", _afterpaybuyer);
                                                detailsCard.AddAttribute(450, "Countries", _countries);
                                                detailsCard.AddComponentReferenceCapture(451, value => _afterpayDetailsForm = (AfterpayDetailsCaptureForm)value);
                                                detailsCard.CloseComponent();
                                            }));
                                            expander.CloseComponent();
                                        }));
                                        options.CloseComponent();
                                    }
                                    else if (paymentProviderClient.PaymentType == PaymentType.WorldlineOnlineEftpos && _onlineEftposAvailable)
                                    {
                                        // Online EFTPOS is listed only when its client is enabled
                                        // and _onlineEftposAvailable is true. It reuses the card
                                        // layout and icon, but shows the client's Description
                                        // without localizing it and its AssistText as the
                                        // sub-line.
                                        options.OpenComponent<RadioCardOption<PaymentType>>(452);
                                        options.AddAttribute(453, "Property", paymentProviderClient.PaymentType);
                                        options.AddAttribute(454, "Disabled", _isProcessing);
                                        options.AddAttribute(455, "TestId", GetPaymentProviderOptionTestID(paymentProviderClient));
                                        options.AddAttribute(456, "ChildContent", (RenderFragment)(option =>
                                        {
                                            option.OpenElement(457, "div");
                                            option.AddAttribute(458, "class", "pt-1");
                                            option.OpenComponent<Icon>(460);
                                            option.AddAttribute(461, "Markup", CardIcon);
                                            option.CloseComponent();
                                            option.CloseElement();

                                            option.OpenElement(463, "div");
                                            option.AddAttribute(464, "class", "ms-4 text-capitalize w-100");
                                            option.OpenElement(466, "div");
                                            option.AddAttribute(467, "class", "d-flex flex-column flex-md-row justify-content-md-between");
                                            option.OpenElement(469, "div");
                                            option.OpenComponent<Text>(471);
                                            option.AddAttribute(472, "Typography", Typography.Subtitle1);
                                            option.AddAttribute(473, "DisableMargin", true);
                                            option.AddAttribute(474, "ChildContent", (RenderFragment)(text => text.AddContent(475, paymentProviderClient.Description)));
                                            option.CloseComponent();
                                            option.CloseElement();

                                            option.OpenElement(477, "div");
                                            option.AddAttribute(478, "class", "d-flex align-items-center");
                                            option.OpenComponent<Text>(480);
                                            option.AddAttribute(481, "DisableMargin", true);
                                            option.AddAttribute(482, "Typography", Typography.Overline);
                                            option.AddAttribute(483, "Class", "text-transform-none");
                                            option.AddAttribute(484, "ChildContent", (RenderFragment)(text =>
                                            {
                                                text.OpenElement(485, "span");
                                                text.AddAttribute(486, "class", "text-evberel-mid");
                                                text.AddContent(488, paymentProviderClient.AssistText);
                                                text.CloseElement();
                                            }));
                                            option.CloseComponent();
                                            option.CloseElement();
                                            option.CloseElement();

                                            // An error for this payment type takes precedence. The
                                            // outstanding transaction message is considered only
                                            // when there is no error,
                                            // _showOutstandingWorldlineTransactionMessage is set,
                                            // and the centralized setting text is non-null.
                                            if (_paymentProviderErrors.ContainsKey(paymentProviderClient.PaymentType))
                                            {
                                                option.OpenElement(489, "div");
                                                option.AddAttribute(490, "class", "text-danger");
                                                option.OpenComponent<Text>(492);
                                                option.AddAttribute(493, "Typography", Typography.Caption);
                                                option.AddAttribute(494, "Class", "ms-0 text-danger");
                                                option.AddAttribute(495, "ChildContent", (RenderFragment)(text => text.AddContent(496, _paymentProviderErrors[paymentProviderClient.PaymentType])));
                                                option.CloseComponent();
                                                option.CloseElement();
                                            }
                                            else if (_showOutstandingWorldlineTransactionMessage)
                                            {
                                                // The configured text is used as a localizer key,
                                                // with the client's Description as its format
                                                // argument. The null-conditional access treats
                                                // missing CentralizedSettings the same as a missing
                                                // message.
                                                if (_bootstrap.CentralizedSettings?.OutstandingWorldlineTransactionMessage != null)
                                                {
                                                    option.OpenElement(497, "div");
                                                    option.AddAttribute(498, "class", "text-danger");
                                                    option.OpenComponent<Text>(500);
                                                    option.AddAttribute(501, "Typography", Typography.Caption);
                                                    option.AddAttribute(502, "Class", "ms-0 text-danger");
                                                    option.AddAttribute(503, "ChildContent", (RenderFragment)(text => text.AddContent(504, (string)_localizer[_bootstrap.CentralizedSettings.OutstandingWorldlineTransactionMessage, paymentProviderClient.Description])));
                                                    option.CloseComponent();
                                                    option.CloseElement();
                                                }
                                            }
                                            option.CloseElement();
                                        }));
                                        options.CloseComponent();
                                    }
                                }
                            }));
                            loaded.CloseComponent();

                            // The billing address card renders only when the selected provider
                            // client exists and requires an address; comparing with true makes a
                            // null client count as false. The address and the save-changes flag
                            // are both two-way bound, and the card is stored in
                            // _billingAddressForm.
                            if (_paymentProviderClient?.BillingAddressRequired == true)
                            {
                                loaded.OpenComponent<BillingAddressCard>(505);
                                loaded.AddAttribute(506, "Processing", _isProcessing || _paymentMonitor.IsLoading);
                                loaded.AddAttribute(507, "BillingAddress", _guestBillingAddress);
                                loaded.AddAttribute(508, "BillingAddressChanged", EventCallback.Factory.Create<GuestBillingAddressInfo>(this, value => _guestBillingAddress = value));
                                loaded.AddAttribute(509, "SaveChanges", _saveBillingAddressChanges);
                                loaded.AddAttribute(510, "SaveChangesChanged", EventCallback.Factory.Create<bool>(this, value => _saveBillingAddressChanges = value));
                                loaded.AddComponentReferenceCapture(511, value => _billingAddressForm = (BillingAddressCard)value);
                                loaded.CloseComponent();
                            }
                            // Closes the payment column opened before the guest contact card.
                            loaded.CloseElement();

                            // The final column holds the terms, the provider validation message
                            // and the two buttons.
                            loaded.OpenElement(513, "div");
                            loaded.AddAttribute(514, "class", "col-12");
                            loaded.OpenComponent<TextCard>(516);
                            loaded.AddAttribute(517, "Transparent", true);
                            loaded.AddAttribute(518, "CardContent", (RenderFragment)(card =>
                            {
                                // Terms receive Anonymous as the inverse of _leadGuestSet and
                                // three feature flags. Marketing sign-up changes go to
                                // UpdateContactPreferences, and the component is stored in
                                // _termsForm.
                                card.OpenComponent<TermsAndConditions>(519);
                                card.AddAttribute(520, "MarketingSignUpChanged", EventCallback.Factory.Create<bool>(this, UpdateContactPreferences));
                                card.AddAttribute(521, "Anonymous", !_leadGuestSet);
                                card.AddAttribute(522, "EnableTermsAndConditions", _enableTermsAndConditions);
                                card.AddAttribute(523, "EnableNewsLetterSubscription", _enableNewsLetterSubscription);
                                card.AddAttribute(524, "DisplayDisclosureStatement", _captureDisclosureStatement);
                                card.AddComponentReferenceCapture(525, value => _termsForm = (TermsAndConditions)value);
                                card.CloseComponent();

                                card.OpenElement(527, "div");
                                card.AddAttribute(528, "class", "text-danger mt-2");
                                // This div is always emitted with
                                // _paymentProviderValidationMessage as its text. Nothing here
                                // hides it, so an empty message leaves an empty element.
                                card.AddContent(530, _paymentProviderValidationMessage);
                                card.CloseElement();

                                card.OpenElement(532, "div");
                                card.AddAttribute(533, "class", "d-flex mx-lg-0 m-4 row justify-content-lg-end");
                                card.OpenComponent<Button>(535);
                                card.AddAttribute(536, "Variant", Variant.Outlined);
                                card.AddAttribute(537, "CssClass", "col-12 col-lg-5 mb-2 mb-lg-0 me-lg-2");
                                // Continue Shopping here has only an Href to "/" and no click
                                // handler.
                                card.AddAttribute(538, "Href", "/");
                                card.AddAttribute(539, "ChildContent", (RenderFragment)(button =>
                                {
                                    button.OpenElement(540, "span");
                                    button.AddAttribute(541, "class", "d-flex justify-content-center");
                                    button.AddContent(543, (string)_localizer["Continue Shopping"]);
                                    button.CloseElement();
                                }));
                                card.CloseComponent();

                                card.OpenComponent<Button>(545);
                                card.AddAttribute(546, "CssClass", "col-12 col-lg-4");
                                // The pay button is disabled while a payment is processing or the
                                // payment monitor is loading. The same condition adds the spinner
                                // inside it, and clicks go to HandleContinueToPay.
                                card.AddAttribute(547, "Disabled", _isProcessing || _paymentMonitor.IsLoading);
                                card.AddAttribute(548, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleContinueToPay));
                                card.AddAttribute(549, "ChildContent", (RenderFragment)(button =>
                                {
                                    button.OpenElement(550, "span");
                                    button.AddAttribute(551, "class", "d-flex flex-row gap-2 justify-content-center");
                                    // "PLACE ORDER" appears only when nothing is due now and no
                                    // payment plan is present. Due 0 with no plans gives PLACE
                                    // ORDER; due 0 with plans, or due 45, gives PAY NOW.
                                    button.AddContent(553, (string)(_checkoutResponse.OutstandingBalanceDueNow <= decimal.Zero
                                        ? !_paymentPlansPresent ? _localizer["PLACE ORDER"] : _localizer["PAY NOW"]
                                        : _localizer["PAY NOW"]));
                                    if (_isProcessing || _paymentMonitor.IsLoading)
                                    {
                                        button.OpenComponent<BubbleSpinner>(554);
                                        button.AddAttribute(555, "Size", BubbleSpinner.SpinnerSize.Small);
                                        button.AddAttribute(556, "ColorClass", "bg-white");
                                        button.CloseComponent();
                                    }
                                    button.CloseElement();
                                }));
                                card.CloseComponent();
                                card.CloseElement();
                            }));
                            loaded.CloseComponent();
                            loaded.CloseElement();

                            loaded.CloseElement();
                        }
                    }
                }));
                // Loading and Initializing render identical placeholders: five skeleton cards in a
                // column. Changing one without the other makes the two states look different.
                layout.AddAttribute(557, "Loading", (RenderFragment)(loading =>
                {
                    loading.OpenElement(558, "div");
                    loading.AddAttribute(559, "class", "d-flex flex-column gap-4 pb-2 mb-4");
                    // Each of the five passes reuses the same sequence numbers. The count is fixed
                    // and the cards are identical, so position matching between renders is stable.
                    for (var i = 0; i < 5; i++)
                    {
                        loading.OpenElement(561, "div");
                        loading.AddAttribute(562, "class", "skeleton-container--reverse skeleton-container-border-radius");
                        loading.OpenComponent<CartDetailsSkeletonCard>(564);
                        loading.CloseComponent();
                        loading.CloseElement();
                    }
                    loading.CloseElement();
                }));
                layout.AddAttribute(565, "Initializing", (RenderFragment)(initializing =>
                {
                    initializing.OpenElement(566, "div");
                    initializing.AddAttribute(567, "class", "d-flex flex-column gap-4 pb-2 mb-4");
                    // The same five-card skeleton as the Loading fragment, written with its own
                    // sequence numbers.
                    for (var i = 0; i < 5; i++)
                    {
                        initializing.OpenElement(569, "div");
                        initializing.AddAttribute(570, "class", "skeleton-container--reverse skeleton-container-border-radius");
                        initializing.OpenComponent<CartDetailsSkeletonCard>(572);
                        initializing.CloseComponent();
                        initializing.CloseElement();
                    }
                    initializing.CloseElement();
                }));
                layout.CloseComponent();
            }));
            // Closes the checkout layout. The SEO renderer and title above are its siblings at the
            // top level of the tree.
            builder.CloseComponent();
        }
    }
}
