/*
 * Renders an order's summary header as a Blazor component built directly with a RenderTreeBuilder.
 * BuildRenderTree emits one flex row. The first part is a column of icon-and-text detail lines.
 * The second part is a nested block with the lead guest's name and address lines, shown only when
 * GuestServices is set and the order has a billing address. All visible text passes through the
 * injected localizer and then through RenderText, which wraps it in a Text component. Nothing is
 * rendered while Order is null.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared {

    public class OrderHeader : ComponentBase {
        /// <summary>
        /// Added as a valueless attribute on each element so that selectors in the b-… attribute
        /// form used by Blazor CSS isolation match this component's elements.
        /// </summary>
        private const string CssScope = "b-e2r6doyjfv";

        /// <summary>
        /// The icon constants are bare SVG path fragments, without an outer svg element, and are
        /// handed to Icon's Markup parameter.
        /// </summary>
        private const string CalendarIcon = "<path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 6.746a1.5 1.5 0 0 1 1.5-1.5h15.42a1.5 1.5 0 0 1 1.5 1.5v12.963a1.5 1.5 0 0 1-1.5 1.5H4.29a1.5 1.5 0 0 1-1.5-1.5V6.746Z\" clip-rule=\"evenodd\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 10.158h18.42M7.702 7.088V2.79m8.596 4.298V2.79M6.781 13.227a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614M12 13.227a.307.307 0 1 0 0 .615.307.307 0 0 0 0-.615m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m5.219-4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614\"/>";
        private const string DocumentIcon = "<path fill=\"currentColor\" d=\"M6 2a2 2 0 0 0-2 2v16a2 2 0 0 0 2 2h12a2 2 0 0 0 2-2V8l-6-6H6Zm0 2h7v5h5v11H6V4Zm2 8v2h8v-2H8Zm0 4v2h5v-2H8Z\"/>";
        private const string PersonIcon = "<path fill=\"currentColor\" d=\"M12,19.2C9.5,19.2 7.29,17.92 6,16C6.03,14 10,12.9 12,12.9C14,12.9 17.97,14 18,16C16.71,17.92 14.5,19.2 12,19.2M12,5A3,3 0 0,1 15,8A3,3 0 0,1 12,11A3,3 0 0,1 9,8A3,3 0 0,1 12,5M12,2A10,10 0 0,0 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12C22,6.47 17.5,2 12,2Z\" />";
        private const string EmailIcon = "<path fill=\"currentColor\" d=\"M22 6C22 4.9 21.1 4 20 4H4C2.9 4 2 4.9 2 6V18C2 19.1 2.9 20 4 20H20C21.1 20 22 19.1 22 18V6M20 6L12 11L4 6H20M20 18H4V8L12 13L20 8V18Z\" />";
        private const string LocationIcon = "<path fill=\"currentColor\" d=\"M12,6.5A2.5,2.5 0 0,1 14.5,9A2.5,2.5 0 0,1 12,11.5A2.5,2.5 0 0,1 9.5,9A2.5,2.5 0 0,1 12,6.5M12,2A7,7 0 0,1 19,9C19,14.25 12,22 12,22C12,22 5,14.25 5,9A7,7 0 0,1 12,2M12,4A5,5 0 0,0 7,9C7,10 7,12 12,18.71C17,12 17,10 17,9A5,5 0 0,0 12,4Z\" />";

        [Parameter, EditorRequired] public ViewModel.Shared.Models.Order.OrderInfo Order { get; set; }
        /// <summary>
        /// When true, adds the external order reference and channel lines and allows the billing
        /// address block.
        /// </summary>
        [Parameter] public bool GuestServices { get; set; } = false;

        /// <summary>
        /// Formats the detail labels, and also looks up raw address values as keys in
        /// RenderAddressLine.
        /// </summary>
        [Inject] IStringLocalizer<OrderHeader> _localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            // EditorRequired only produces a compile-time hint, so this guard stops a null Order
            // from causing dereferences below; the component simply renders empty.
            if (Order == null) {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row gap-3 justify-content-between mb-3 mb-xl-5");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex flex-column gap-1");
            builder.AddAttribute(5, CssScope);

            // Each detail keeps a fixed sequence number from 6 to 10 even when a conditional line
            // is skipped, so diffing stays stable when GuestServices changes.
            RenderDetail(builder, 6, CalendarIcon, _localizer["Placed: {0}", DateExtensions.ToShortDateString(Order.Placed)]);
            if (GuestServices) {
                RenderDetail(builder, 7, DocumentIcon, _localizer["Ext Order Ref: {0}", Order.ExternalOrderReference]);
            }
            RenderDetail(builder, 8, PersonIcon, _localizer["Contact Name: {0}", Order.LeadGuestLabel]);
            RenderDetail(builder, 9, EmailIcon, _localizer["Contact Email: {0}", Order.ContactEmail]);
            if (GuestServices) {
                RenderDetail(builder, 10, LocationIcon, _localizer["Channel: {0}", Order.Channel]);
            }

            // Closes the detail column; the outer row stays open for the optional address block.
            builder.CloseElement();

            if (GuestServices && Order.BillingAddress != null) {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "d-flex gap-2");
                builder.AddAttribute(13, CssScope);

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "d-flex flex-column gap-1 order-header__address");
                builder.AddAttribute(16, CssScope);

                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "d-flex gap-2");
                builder.AddAttribute(19, CssScope);

                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "d-flex flex-column w-100");
                builder.AddAttribute(22, CssScope);

                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "d-flex flex-column gap-1 align-items-end");
                builder.AddAttribute(25, CssScope);

                // RenderText uses four sequence numbers (sequence to sequence+3), so these calls
                // step by four: 26–29 for the name, 30–33 for the street, and so on up to 46–49
                // for the postcode. A new line inserted here needs its own gap of four to keep
                // every frame's sequence unique. If the localizer has no entry for the key, the
                // key itself is the format, so "Ann" and "Lee" give "Ann Lee".
                RenderText(builder, 26, _localizer["{0} {1}", Order.LeadGuestFirstName, Order.LeadGuestLastName]);
                RenderAddressLine(builder, 30, Order.BillingAddress.AddressStreet);
                RenderAddressLine(builder, 34, Order.BillingAddress.AddressCity);
                RenderAddressLine(builder, 38, Order.BillingAddress.AddressState);
                RenderAddressLine(builder, 42, Order.BillingAddress.AddressCountry);
                RenderAddressLine(builder, 46, Order.BillingAddress.AddressPostcode);

                // These five closes match the five nested divs opened in the address block,
                // innermost first.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the outer row opened at the top of the method.
            builder.CloseElement();
        }

        private static void RenderDetail(RenderTreeBuilder builder, int sequence, string iconMarkup, string text) {
            // Opening a region gives the inner frames their own sequence space, so 0–6 here cannot
            // clash with the caller's numbers.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex gap-2 align-items-center");
            builder.AddAttribute(2, CssScope);
            builder.OpenComponent<Icon>(3);
            builder.AddAttribute(4, "Size", 20);
            builder.AddAttribute(5, "Markup", iconMarkup);
            builder.CloseComponent();
            RenderText(builder, 6, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderAddressLine(RenderTreeBuilder builder, int sequence, string value) {
            // Skips null, empty or whitespace parts, so a missing city or state leaves no blank
            // text line. A value that is present is used as a localizer key, which lets a resource
            // entry replace it; otherwise the value is shown unchanged.
            if (!string.IsNullOrWhiteSpace(value)) {
                RenderText(builder, sequence, _localizer[value]);
            }
        }

        private static void RenderText(RenderTreeBuilder builder, int sequence, string text) {
            builder.OpenComponent<Text>(sequence);
            builder.AddAttribute(sequence + 1, "DisableMargin", true);
            builder.AddAttribute(sequence + 2, "Typography", Typography.Body2);
            // The fragment's sequence 0 belongs to the child content's own tree, not to this
            // builder, so it does not consume a sequence number in the caller's range.
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
        }
    }

}
