/*
 * Renders the checkout order summary card, listing basket lines grouped per guest, then ticket
 * lines, then extras, each group sorted with OrderByEarliestDate. The component never edits the
 * basket itself. Removing a line, a guest or a payment plan line is passed to the parent through
 * event callbacks, together with a flag saying whether reservations are involved. A payment plan
 * line is reported only after the user confirms in a modal. Product questions for guest lines are
 * filled from the questionnaire whose GuestReference matches the guest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    /// <summary>
    /// Built in code rather than markup, so each sequence number passed to the builder is fixed per
    /// source position. Loop iterations reuse the same numbers, which is how Blazor's diffing
    /// expects repeated content.
    /// </summary>
    public class BasketSummary : ComponentBase
    {
        [Inject] private IEvberelModalService _evberelModalService { get; set; } = default!;

        [Inject] private IStringLocalizer<BasketSummary> _localizer { get; set; } = default!;

        [Parameter] [EditorRequired] public BasketInfo BasketInfo { get; set; } = default!;

        /// <summary>
        /// May be null; GetProductQuestions then looks up no questionnaire for any guest.
        /// </summary>
        [Parameter] public List<GuestQuestionnaire> GuestQuestionnaires { get; set; }

        [Parameter] public EventCallback<LineType> BasketLineRemoved { get; set; }

        /// <summary>
        /// The flag is computed per guest when the delete icon is clicked, not supplied by the
        /// guest model.
        /// </summary>
        [Parameter] public EventCallback<(Guid guestReference, bool hasReservations)> GuestRemoved { get; set; }

        [Parameter] public EventCallback<string> OnPaymentPlanRemoved { get; set; }

        [Parameter] public bool ShowSurchargeDisclaimer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TextCard>(0);
            // Every section below sits inside a single flex column, so the sections stack in the
            // order they are emitted.
            builder.AddAttribute(1, "CardContent", (RenderFragment)(content =>
            {
                content.OpenElement(2, "div");
                content.AddAttribute(3, "class", "d-flex flex-column gap-4");

                content.OpenComponent<Text>(5);
                content.AddAttribute(6, "Typography", Typography.h5);
                content.AddAttribute(7, "Class", "pb-3 text-capitalize");
                // The heading is rendered even when the basket is null or empty.
                content.AddAttribute(8, "ChildContent", (RenderFragment)(child => child.AddContent(9, _localizer["Order Summary"].Value)));
                content.CloseComponent();

                // The null-conditional guards let a missing BasketInfo or GuestInfos skip the
                // guest section instead of throwing.
                if (BasketInfo?.GuestInfos != null && BasketInfo.GuestInfos.Any())
                {
                    foreach (var guest in BasketInfo.GuestInfos)
                    {
                        // Sorting is done per guest, so lines are ordered within each guest block,
                        // not across guests.
                        var guestLines = guest.Lines.OrderByEarliestDate();

                        content.OpenElement(10, "div");
                        content.AddAttribute(11, "class", "order-summary--border-top");

                        content.OpenElement(13, "div");
                        content.AddAttribute(14, "class", "d-flex align-items-center justify-content-between w-100");

                        content.OpenElement(16, "div");
                        content.AddAttribute(17, "class", "d-flex align-items-center justify-content-center gap-2");
                        content.AddMarkupContent(19, "<div class=\"d-flex align-items-center justify-content-center \"><img src=\"/images/empty/no-profile-picture.png\" class=\"profile-backdrop\"></div>");
                        content.OpenComponent<Text>(20);
                        content.AddAttribute(21, "Typography", Typography.body1);
                        content.AddAttribute(22, "DisableMargin", true);
                        content.AddAttribute(23, "Class", "text-capitalize");
                        content.AddAttribute(24, "ChildContent", (RenderFragment)(child => child.AddContent(25, guest.Label)));
                        content.CloseComponent();
                        content.CloseElement();

                        content.OpenElement(27, "div");
                        content.AddAttribute(28, "class", "d-flex align-items-center gap-2");
                        content.OpenComponent<Button>(30);
                        content.AddAttribute(31, "Size", ButtonSize.Small);
                        content.AddAttribute(32, "Border", true);
                        content.AddAttribute(33, "Type", ButtonType.Button);
                        content.AddAttribute(34, "Variant", Variant.Text);
                        // Edit is a plain link that passes the guest's Reference in the query
                        // string, so no event is raised here.
                        content.AddAttribute(35, "Href", $"/checkout/guest-details?GuestReference={guest.Reference}");
                        content.AddAttribute(36, "ChildContent", (RenderFragment)(child => child.AddContent(37, _localizer["Edit"].Value)));
                        content.CloseComponent();
                        content.OpenComponent<IconButton>(39);
                        // A guest counts as having reservations only if some line has reservations
                        // and is not a tiered price product. For example, a guest whose only
                        // reserved line is tiered, plus an unreserved line, is reported with
                        // false.
                        content.AddAttribute(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this,
                            () => OnGuestRemoved(guest.Reference, guest.Lines.Any(l => l.Reservations.Any() && !l.IsTieredPriceProduct))));
                        content.AddAttribute(41, "Markup", "<path fill=\"none\" d=\"M0 0h24v24H0z\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-width=\"1.5\" d=\"M6 9v10a2 2 0 0 0 2 2h8a2 2 0 0 0 2-2V9\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M4 6h16M9 9v9m3-9v9m3-9v9\"/>\r\n  <path stroke=\"currentColor\" stroke-width=\"1.5\" d=\"m7 6 .479-1.58A2 2 0 0 1 9.393 3h5.214a2 2 0 0 1 1.914 1.42L17 6\"/>");
                        content.CloseComponent();
                        content.CloseElement();

                        content.CloseElement();

                        content.OpenElement(43, "div");
                        content.AddAttribute(44, "class", "pt-3 d-flex flex-column gap-3");
                        foreach (var line in guestLines)
                        {
                            content.OpenComponent<CartOverviewLine>(46);
                            content.AddAttribute(47, "Line", line);
                            // The removed line's type and id come from the callback argument l,
                            // while the reservation flag comes from the loop's own line. C# gives
                            // each foreach iteration a fresh variable, so each closure keeps its
                            // own line.
                            content.AddAttribute(48, "LineRemoved", EventCallback.Factory.Create<BasketLineInfo>(this,
                                l => OnLineRemoved(l, line.Reservations.Any())));
                            // Questions are resolved during rendering and handed to the line
                            // component as a list.
                            content.AddAttribute(49, "ProductQuestions", GetProductQuestions(guest, line));
                            content.AddAttribute(50, "OnPaymentPlanRemoved", EventCallback.Factory.Create<string>(this, RemovePaymentPlanLine));
                            content.CloseComponent();
                        }
                        content.CloseElement();

                        content.CloseElement();

                        // Draws a divider between guest blocks but not after the last one. Last()
                        // is evaluated again on every iteration.
                        if (guest != BasketInfo.GuestInfos.Last())
                        {
                            content.OpenComponent<Divider>(51);
                            content.AddAttribute(52, "Thin", true);
                            content.CloseComponent();
                        }
                    }
                }

                // Ticket lines are not grouped by guest and get no product questions. A divider
                // separates them from whatever was rendered above.
                if (BasketInfo?.TicketInfo?.Lines != null && BasketInfo.TicketInfo.Lines.Any())
                {
                    var orderedLines = BasketInfo.TicketInfo.Lines.OrderByEarliestDate();
                    content.OpenComponent<Divider>(53);
                    content.AddAttribute(54, "Thin", true);
                    content.CloseComponent();
                    foreach (var line in orderedLines)
                    {
                        content.OpenComponent<CartOverviewLine>(55);
                        content.AddAttribute(56, "LineRemoved", EventCallback.Factory.Create<BasketLineInfo>(this,
                            l => OnLineRemoved(l, line.Reservations.Any())));
                        content.AddAttribute(57, "Line", line);
                        content.AddAttribute(58, "OnPaymentPlanRemoved", EventCallback.Factory.Create<string>(this, RemovePaymentPlanLine));
                        content.CloseComponent();
                    }
                }

                // Extras get their own divider and a bold localized heading before their lines.
                if (BasketInfo?.ExtrasInfo?.Lines != null && BasketInfo.ExtrasInfo.Lines.Any())
                {
                    var orderedLines = BasketInfo.ExtrasInfo.Lines.OrderByEarliestDate();
                    content.OpenComponent<Divider>(59);
                    content.AddAttribute(60, "Thin", true);
                    content.CloseComponent();
                    content.OpenComponent<Text>(62);
                    content.AddAttribute(63, "Typography", Typography.body1);
                    content.AddAttribute(64, "DisableMargin", true);
                    content.AddAttribute(65, "Class", "fw-bold");
                    content.AddAttribute(66, "ChildContent", (RenderFragment)(child => child.AddContent(67, _localizer["Extras"].Value)));
                    content.CloseComponent();
                    foreach (var line in orderedLines)
                    {
                        content.OpenComponent<CartOverviewLine>(68);
                        content.AddAttribute(69, "LineRemoved", EventCallback.Factory.Create<BasketLineInfo>(this,
                            l => OnLineRemoved(l)));
                        content.AddAttribute(70, "Line", line);
                        content.AddAttribute(71, "OnPaymentPlanRemoved", EventCallback.Factory.Create<string>(this, RemovePaymentPlanLine));
                        content.CloseComponent();
                    }
                }

                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Maps the removed line into the LineType shape the parent expects. Only product type,
        /// line id and the reservation flag are forwarded, and the default false applies when the
        /// caller omits the flag.
        /// </summary>
        public async Task OnLineRemoved(BasketLineInfo line, bool hasReservations = false)
        {
            await BasketLineRemoved.InvokeAsync(new LineType
            {
                EProductType = line.EProductType,
                LineId = line.LineId,
                HasReservations = hasReservations
            });
        }

        /// <summary>
        /// Forwards the guest reference and reservation flag as one tuple, matching the
        /// GuestRemoved signature.
        /// </summary>
        public async Task OnGuestRemoved(Guid guestReference, bool hasReservations = false)
        {
            await GuestRemoved.InvokeAsync((guestReference, hasReservations));
        }

        /// <summary>
        /// Picks the first questionnaire whose GuestReference equals the guest's Reference. If
        /// there is none, or GuestQuestionnaires is null, null is handed to the line's own
        /// GetProductQuestions.
        /// </summary>
        private List<ProductQuestionInfo> GetProductQuestions(BasketGuestInfo guest, GuestRequiredProductLineInfo line)
        {
            return line.GetProductQuestions(GuestQuestionnaires?.FirstOrDefault(g => g.GuestReference == guest.Reference));
        }

        /// <summary>
        /// Passed as the payment plan callback to every CartOverviewLine, so all sections share one
        /// confirmation flow.
        /// </summary>
        public async Task RemovePaymentPlanLine(string lineId)
        {
            var title = _localizer["Remove Payment Plan Line"].Value;
            var content = _localizer["Are you sure you want to remove this payment plan line?"].Value;
            // Opens an ActionModal with the localized title and text as its parameters and waits
            // until the user closes it.
            var result = await _evberelModalService.Open(new ModalRequest(typeof(ActionModal), false, false, new Dictionary<string, object>
            {
                { "Title", title },
                { "Content", content }
            }, false));
            // The parent is notified only when the modal was not cancelled and its result is true.
            // Otherwise the line id is dropped and nothing is raised.
            if (!result.Cancelled && (bool)result.Result)
            {
                await OnPaymentPlanRemoved.InvokeAsync(lineId);
            }
        }
    }
}
