// Stand-in for the shop's stored value and payment plan services: a user's balance and its history, and the instalments of the user's orders on a payment plan.
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
using Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using TraderX.Core.SearchReaderPattern;
using System.Collections.Concurrent;
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    /// <summary>
    /// Top-ups staged for a provider to charge, by their order id; removed once paid.
    /// </summary>
    private readonly ConcurrentDictionary<string, StagedTopUp> _stagedTopUps = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The balances of the friends (guests of the data file without a login) topped up here.
    /// </summary>
    private readonly ConcurrentDictionary<int, decimal> _guestBalances = new();

    private record StagedTopUp(UserData Payer, int GuestId, decimal Amount, PaymentType PaymentType);
    // ---- Stored value

    /// <summary>
    /// One page of the user's stored value transactions, newest first, with the balance.
    /// </summary>
    public StoredValueHistoryBalanceResponse StoredValueHistory(UserData user, SearchReaderRequest request)
    {
        lock (_ordersLock)
        {
            var entries = user.StoredValueHistory.AsEnumerable().Reverse().ToList();
            return new StoredValueHistoryBalanceResponse
            {
                Result = PageOf(entries, request, e => new StoredValueResponse
                {
                    Date = _today.AddDays(e.DayOffset),
                    Location = e.Location,
                    Amount = e.Amount,
                    OrderLink = e.OrderReference == null ? null : $"/account/overview/orders/{e.OrderReference}"
                }),
                StoredValueBalance = user.StoredValueBalance
            };
        }
    }

    /// <summary>
    /// Adds an amount (negative for a payment) to the user's balance and records it in the history.
    /// </summary>
    public void AddStoredValue(UserData user, decimal amount, string location, string orderReference = null)
    {
        lock (_ordersLock)
        {
            user.StoredValueBalance += amount;
            user.StoredValueHistory.Add(new StoredValueEntryData { DayOffset = 0, Location = location, Amount = amount, OrderReference = orderReference });
        }
    }

    // ---- Payment plans

    /// <summary>
    /// The instalments of every order of the user on a payment plan. Their ids count the user's
    /// instalments in order from 1; orders are only ever added at the end, so an id stays the same.
    /// </summary>
    public List<GuestPaymentPlanInfo> GuestPaymentPlans(UserData user)
    {
        lock (_ordersLock)
        {
            return user.Orders
                .SelectMany(o => Installments(o).Select(i => (Order: o, i.Line, i.Info)))
                .Select((i, index) => new GuestPaymentPlanInfo
                {
                    Id = index + 1,
                    DueDate = i.Info.InstallmentDate,
                    Amount = i.Info.Amount,
                    Status = i.Info.Paid ? InstallmentStatus.Paid : i.Info.InstallmentDate < _today ? InstallmentStatus.Overdue : InstallmentStatus.Pending,
                    GuestName = i.Line.Guest ?? FullNameOf(user),
                    ProductDescription = i.Info.ProductDescription,
                    PaymentPlan = PlanOf(i.Line)?.Name,
                    MaskedCardNumber = user.PaymentPlanCard,
                    IsPayee = true
                })
                .ToList();
        }
    }

    /// <summary>
    /// Charges the card on file for each instalment through the billing service. A paid charge is
    /// added to the order's payments, which cover its instalments in date order, as on the order's page.
    /// </summary>
    public List<PayInstallmentsResponse> PayInstallments(UserData user, List<int> ids)
    {
        lock (_ordersLock)
        {
            var installments = GuestPaymentPlans(user);
            var orders = user.Orders.SelectMany(o => Installments(o).Select(_ => o)).ToList();
            return (ids ?? new()).Distinct().Select(id =>
            {
                var installment = installments.FirstOrDefault(i => i.Id == id);
                if (installment == null || installment.Status == InstallmentStatus.Paid)
                    return new PayInstallmentsResponse { InstallmentId = id, Error = "That instalment has nothing left to pay." };
                if (!TryCharge(user.LoginEmail, installment.Amount ?? 0, out _))
                    return new PayInstallmentsResponse { InstallmentId = id, Error = "The card on file was not charged." };
                orders[id - 1].Payments.Add(new PaymentData { Type = "Credit card", Amount = installment.Amount ?? 0, DayOffset = 0 });
                return new PayInstallmentsResponse { InstallmentId = id, Success = true };
            }).ToList();
        }
    }

    // ---- Top-ups

    /// <summary>
    /// The balance of one of the user's friends; null when the guest is not one of them.
    /// </summary>
    public decimal? AssociateBalance(UserData user, int guestId) =>
        user.Associates.Any(a => a.GuestId == guestId) ? _guestBalances.GetValueOrDefault(guestId) : null;

    /// <summary>
    /// Stages a top-up of the user's own balance or a friend's, for a provider to charge.
    /// </summary>
    public StageStoredValueResponse StageTopUp(UserData user, StageStoredValueRequest request)
    {
        if (request == null || request.Amount <= 0)
            return new StageStoredValueResponse { Errors = { "Enter an amount to top up." } };
        if (request.GuestId != user.Profile?.CoreGuestId && user.Associates.All(a => a.GuestId != request.GuestId))
            return new StageStoredValueResponse { Errors = { "That guest is not one of your friends and family." } };
        var id = "TU-" + Guid.NewGuid().ToString("N")[..8].ToUpperInvariant();
        _stagedTopUps[id] = new StagedTopUp(user, request.GuestId, request.Amount, request.PaymentType);
        return new StageStoredValueResponse { StagedOrderId = id };
    }

    /// <summary>
    /// A staged top-up of the user that Worldline online EFTPOS has not yet paid.
    /// </summary>
    public bool OutstandingWorldlineTopUp(UserData user, string orderId) =>
        orderId != null && _stagedTopUps.TryGetValue(orderId, out var staged) && staged.Payer == user && staged.PaymentType == PaymentType.OnlineEftpos;

    /// <summary>
    /// Charges a staged top-up through the billing service; when paid the amount is added to the
    /// balance and its history, and the answer is the account confirmation page's address.
    /// </summary>
    public PaymentResponse CaptureTopUp(UserData user, string visitorId, CapturePaymentRequest request)
    {
        if (user == null || request?.OrderId == null || !_stagedTopUps.TryGetValue(request.OrderId, out var staged) || staged.Payer != user)
            return PaymentResponse.FromError("That top-up was not found.");
        if (!TryCharge(user.LoginEmail, staged.Amount, out _))
            return PaymentResponse.FromError("Your payment was declined: no money was taken.");
        _stagedTopUps.TryRemove(request.OrderId, out _);
        var own = staged.GuestId == user.Profile?.CoreGuestId;
        if (own)
            AddStoredValue(user, staged.Amount, "Online top-up");
        else
            _guestBalances.AddOrUpdate(staged.GuestId, staged.Amount, (_, balance) => balance + staged.Amount);
        _placedOrders[request.OrderId] = new PlacedOrder(visitorId, user, new OrderConfirmationInfo
        {
            Id = request.OrderId,
            Placed = DateTimeOffset.Now,
            Total = staged.Amount,
            SubTotal = staged.Amount,
            TotalWithSurcharge = staged.Amount,
            TotalPaid = staged.Amount,
            IsStoredValueTopUp = true,
            IsFriendsAndFamilyStoredValueTopUp = !own,
            Guests = new(),
            ExtraLines = new(),
            TicketLines = new()
        });
        return PaymentResponse.FromResult("/account/confirmation/" + request.OrderId);
    }

    /// <summary>
    /// Moves the selected instalments to a new card, which the billing service must accept; answers
    /// the payment plans page with the outcome.
    /// </summary>
    public InitializePaymentServiceResponse ChangeCard(UserData user, ChangeCardForSelectedInstalmentsRequest request)
    {
        var installments = GuestPaymentPlans(user).Where(i => request?.InstallmentIds?.Contains(i.Id) == true && i.Status != InstallmentStatus.Paid).ToList();
        if (installments.Count == 0)
            return new InitializePaymentServiceResponse { Errors = { "There are no instalments to move to a new card." } };
        if (!AcceptsCard(user.LoginEmail))
            return new InitializePaymentServiceResponse { Errors = { "Your card was declined." } };
        if (!string.IsNullOrEmpty(request.CreditCardDetails?.MaskedCreditCardNumber))
            user.PaymentPlanCard = request.CreditCardDetails.MaskedCreditCardNumber;
        return new InitializePaymentServiceResponse { Success = true, Url = "/account/payments/paymentplans?status=Success" };
    }
}
