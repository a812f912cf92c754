/*
 * Loads one order by its route Reference and turns it into the table model the page shows.
 * OnParametersSetAsync runs Load through _orderMonitor. Load fetches the order, then the actions
 * available for it, then the operator active on its cart, and skips the later fetches when the
 * order is not found. The email, retry and activity handlers all read _order, so they rely on a
 * successful load. Each handler ends by opening the same activities slide-out with the list the
 * API returns.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Pages.GuestServices.Components;
using Evberel.Ecommerce.Client.Pages.GuestServices.Orders.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Orders;

/// <summary>
/// One order for guest services: its lines, who is assisting with its cart, and the actions staff
/// take on it (resending its emails, retrying its integration), each shown in its activities.
/// </summary>
[Authorize]
[Layout(typeof(GuestServicesLayout))]
[Route("/guestservices/orders/{Reference}")]
public partial class GuestServicesOrder
{
    [Parameter] public string Reference { get; set; }

    [Inject] private IGuestServicesApi _guestServicesApi { get; set; }
    [Inject] private GuestServicesService _gsService { get; set; }
    [Inject] private IEvberelModalService _evberelModalService { get; set; }
    [Inject] private IEvberelSlideOutService _slideOutService { get; set; }
    [Inject] private IStringLocalizer<GuestServicesOrder> _localizer { get; set; }

    private readonly ActivityMonitor _orderMonitor = new ActivityMonitor();

    private OrderInfo _order;
    private AccountOrderInfo _orderTable;
    private OperatorResponse _activeOperator;
    private List<string> _actions = new List<string>();

    protected override async Task OnParametersSetAsync()
    {
        await _orderMonitor.RunTask(Load());
    }

    private async Task Load()
    {
        // The order is fetched by its reference, but the actions below are fetched by the order's
        // Id.
        _order = await _guestServicesApi.GetOrder(Reference);
        // With no order found, the table, the actions and the operator are not fetched.
        if (_order == null)
            return;
        _orderTable = ToOrderTable(_order);
        // A null action list becomes empty so the markup can always enumerate it.
        _actions = await _guestServicesApi.GetOrderActions(_order.Id) ?? new List<string>();
        // The active operator is looked up by order reference rather than by Id.
        _activeOperator = await _gsService.GetActiveOperator(_order.OrderReference);
    }

    /// <summary>
    /// Each resend passes the order's Id, the target email and its reference, and returns the
    /// activities to show.
    /// </summary>
    private Task ResendConfirmationEmail() => SendEmail(_localizer["Resend Confirmation"],
        email => _guestServicesApi.ResendConfirmationEmail(_order.Id, email, _order.OrderReference));

    private Task ResendReceiptEmail() => SendEmail(_localizer["Resend Receipt"],
        email => _guestServicesApi.ResendReceiptEmail(_order.Id, email, _order.OrderReference));

    /// <summary>
    /// The modal shows the order's contact email; the email goes there once staff confirm.
    /// </summary>
    private async Task SendEmail(string title, Func<string, Task<List<OrderActivityInfo>>> send)
    {
        var result = await _evberelModalService.Open(new ModalRequest(typeof(SendEmailModal), false, false,
            new Dictionary<string, object>
            {
                { nameof(SendEmailModal.Title), title },
                { nameof(SendEmailModal.EmailAddress), _order.ContactEmail }
            }));
        // Cancelling the modal sends nothing and opens no slide-out.
        if (result.Cancelled)
            return;
        // The address sent to is _order.ContactEmail itself; nothing is read back from the modal
        // result.
        ShowActivities(await send(_order.ContactEmail));
    }

    private async Task RetryOrderIntegration()
    {
        // The retry's returned activities are shown straight away, so staff see the outcome
        // without reloading.
        ShowActivities(await _guestServicesApi.RetryOrderIntegration(_order.Id, _order.OrderReference));
    }

    /// <summary>
    /// Fetches the order's full activity list by reference, for viewing without taking an action.
    /// </summary>
    private async Task ShowActivities()
    {
        ShowActivities(await _guestServicesApi.GetOrderActivities(_order.OrderReference));
    }

    private void ShowActivities(List<OrderActivityInfo> activities)
    {
        // A null list is replaced by an empty one, so the slide-out always receives a list.
        _slideOutService.Open(new SlideOutRequest(typeof(OrderActionsSlideOutWrapper), new Dictionary<string, object>
        {
            { nameof(OrderActionsSlideOutWrapper.Activities), activities ?? new List<OrderActivityInfo>() }
        }));
    }

    /// <summary>
    /// The order as the order table shows it; reservations are not offered from here.
    /// </summary>
    private static AccountOrderInfo ToOrderTable(OrderInfo order) => new AccountOrderInfo
    {
        Placed = order.Placed,
        HidePricing = order.HidePricing,
        HasPaymentPlan = order.HasPaymentPlans,
        Guests = order.Guests.Select(g => new AccountOrderGuest { Label = g.Label, Lines = g.Lines.Select(ToOrderLine).ToList() }).ToList(),
        TicketLines = order.TicketLines.Select(ToOrderLine).ToList(),
        ExtraLines = order.ExtraLines.Select(ToOrderLine).ToList(),
        PaymentInfo = order.Payments.Select(p => new AccountOrderPaymentInfo { PaymentType = p.PaymentType, Paid = true, Amount = p.Amount, Created = p.Created }).ToList(),
        Surcharge = new AccountOrderSurchargeInfo
        {
            HasSurcharges = order.SurchargeAmount > 0,
            Rate = order.SurchargeRate,
            OverallTotal = order.SurchargeAmount,
            PaymentPlanTotal = order.PaymentPlanSurchargeTotal
        }
    };

    /// <summary>
    /// Copies only the description, quantity and line total; a null LineTotal stays null.
    /// </summary>
    private static AccountOrderLine ToOrderLine(OrderLineInfo line) => new AccountOrderLine
    {
        ProductDescription = line.ProductDescription,
        Quantity = line.Quantity,
        LineTotal = line.LineTotal
    };
}
