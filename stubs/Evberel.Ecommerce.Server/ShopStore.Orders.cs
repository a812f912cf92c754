// Stand-in for the shop's order, reservation and voucher services: a user's orders, the products their lines hold and the user's vouchers, computed from the in-memory store.
using System.Security.Cryptography;
using System.Text;
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Enums;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using TraderX.Core.SearchReaderPattern;
using TraderX.Core.SearchReaderPattern.Models;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    /// <summary>
    /// Guards every user's order list and the events' sold places while a reservation moves.
    /// </summary>
    private readonly object _ordersLock = new();

    /// <summary>
    /// Adds a placed order to the user's orders.
    /// </summary>
    public void AddOrder(UserData user, OrderData order)
    {
        lock (_ordersLock)
            user.Orders.Add(order);
    }

    // ---- Orders

    public SearchResult<OrderListInfo> SearchOrders(UserData user, SearchReaderRequest request)
    {
        lock (_ordersLock)
        {
            // Orders are only ever added at the end, so within a day the later one is listed first.
            var orders = user.Orders.AsEnumerable().Reverse().OrderByDescending(o => o.PlacedDayOffset).ToList();
            return PageOf(orders, request, order => new OrderListInfo
            {
                OrderReference = order.Reference,
                Placed = AtDay(order.PlacedDayOffset),
                PlacedBy = FullNameOf(user),
                Status = order.Status,
                OrderTotal = OrderTotal(order)
            });
        }
    }

    /// <summary>
    /// One of the user's orders; null when the user has no order with that reference.
    /// </summary>
    public OrderInfo Order(UserData user, string reference)
    {
        lock (_ordersLock)
        {
            var order = FindOrder(user, reference);
            if (order == null)
                return null;
            var lines = order.Lines.Select(l => (Data: l, Info: OrderLine(order, l))).ToList();
            var subtotal = lines.Sum(l => l.Info.LineTotal ?? 0);
            var total = OrderTotal(order);
            var paid = order.Payments.Sum(p => p.Amount);
            var installments = Installments(order);
            return new OrderInfo
            {
                OrderReference = order.Reference,
                Placed = AtDay(order.PlacedDayOffset),
                Channel = order.Channel,
                ContactEmail = user.Profile?.ContactEmail,
                LeadGuestLabel = FullNameOf(user),
                LeadGuestFirstName = user.Profile?.FirstName,
                LeadGuestLastName = user.Profile?.LastName,
                BillingAddress = user.Profile == null ? null : new OrderBillingAddressInfo
                {
                    AddressStreet = user.Profile.AddressStreet,
                    AddressCity = user.Profile.AddressCity,
                    AddressState = user.Profile.AddressState,
                    AddressCountry = user.Profile.AddressCountry,
                    AddressPostcode = user.Profile.AddressPostcode
                },
                HasPaymentPlans = installments.Count > 0,
                // Lines bought for a guest are listed under that guest, with the guest's instalments.
                Guests = lines.Where(l => l.Data.Guest != null).GroupBy(l => l.Data.Guest).Select(g => new OrderGuestInfo
                {
                    Label = g.Key,
                    Lines = g.Select(l => l.Info).ToList(),
                    Installments = installments.Where(i => g.Any(l => l.Data == i.Line)).Select(i => i.Info).ToList()
                }).ToList(),
                TicketLines = lines.Where(l => l.Data.Guest == null && !IsExtra(l.Data)).Select(l => l.Info).ToList(),
                ExtraLines = lines.Where(l => l.Data.Guest == null && IsExtra(l.Data)).Select(l => l.Info).ToList(),
                Payments = order.Payments.Select(p => new OrderPaymentInfo { PaymentType = p.Type, Amount = p.Amount, Created = AtDay(p.DayOffset) }).ToList(),
                Subtotal = subtotal,
                TotalSavings = order.Discount,
                TotalAmount = total,
                TotalPaid = paid,
                TotalDue = total - paid
            };
        }
    }

    /// <summary>
    /// The reservations of one line of one of the user's orders; null when there is no such line.
    /// </summary>
    public GuestLineReservationsInfo LineReservations(UserData user, string reference, string lineId)
    {
        lock (_ordersLock)
        {
            var order = FindOrder(user, reference);
            var line = order?.Lines.FirstOrDefault(l => l.LineId == lineId);
            if (line == null)
                return null;
            return new GuestLineReservationsInfo
            {
                GuestId = user.Profile?.CoreGuestId,
                GuestName = line.Guest ?? FullNameOf(user),
                Reservations = OrderLine(order, line).Reservations
            };
        }
    }

    /// <summary>
    /// Moves a reservation to another event of the same product, with the line's quantity of
    /// places; answers why it did not, if so.
    /// </summary>
    public List<string> MoveReservation(UserData user, EventRescheduleRequest request)
    {
        lock (_ordersLock)
        {
            var order = FindOrder(user, request.OrderReference);
            var line = order?.Lines.FirstOrDefault(l => l.LineId == request.OrderLineId);
            var reservation = line?.Reservations.FirstOrDefault(r => r.Id == request.ReservationIdToReschedule);
            var current = reservation == null ? null : FindEvent(reservation.EventId);
            if (current == null)
                return new() { "That reservation was not found." };
            if (!Bookable(current))
                return new() { "That reservation has started and can no longer be changed." };
            var next = FindEvent(request.NewEventId);
            if (next == null || next.Id == current.Id || next.CoreProductId != current.CoreProductId || !Bookable(next))
                return new() { "That session is not available." };
            if (next.Capacity - next.Sold < line.Quantity)
                return new() { "That session is full." };
            current.Sold = Math.Max(0, current.Sold - line.Quantity);
            next.Sold += line.Quantity;
            reservation.EventId = next.Id;
            // The confirmation page that follows shows the order's rescheduled view.
            _placedOrders[order.Reference] = new PlacedOrder(null, user, new OrderConfirmationInfo
            {
                Id = order.Reference, OrderReference = order.Reference, Placed = AtDay(order.PlacedDayOffset), IsReservationUpdate = true,
                OrderReservationUpdateInfo = new OrderConfirmationReservationUpdateInfo { OriginalOrderLocator = order.Reference },
                TicketLines = order.Lines.Select(l => ConfirmationLine(order, l)).ToList(),
                Guests = new(), ExtraLines = new(), Payments = new(), AddedTaxInfos = new(), IncludedTaxInfos = new()
            });
            return new();
        }
    }

    // ---- Purchased products: every line of the user's orders

    public SearchResult<GuestProductInfo> SearchGuestProducts(UserData user, SearchReaderRequest request)
    {
        // The page applies one "Status" item, a GuestProductFilter name; none applied is all products.
        var filter = (request?.AppliedSearchAggregationFilters ?? Array.Empty<AppliedSearchAggregationFilter>())
            .Where(f => f.Key == "Status" && f.Items != null).SelectMany(f => f.Items).Where(i => i.Applied)
            .Select(i => Enum.TryParse<GuestProductFilter>(i.Name, true, out var value) ? value : GuestProductFilter.All)
            .DefaultIfEmpty(GuestProductFilter.All).First();
        lock (_ordersLock)
        {
            var products = user.Orders
                .OrderByDescending(o => o.PlacedDayOffset)
                .SelectMany(o => o.Lines.Select(l => GuestProduct(user, o, l)))
                .Where(p => filter switch
                {
                    GuestProductFilter.Active => p.Status == GuestProductStatus.Active,
                    GuestProductFilter.InactiveExpired => p.Status == GuestProductStatus.Inactive,
                    GuestProductFilter.PartiallyPaid => p.IsPartiallyPaid,
                    GuestProductFilter.Transferred => p.Status == GuestProductStatus.Transferred,
                    _ => true
                })
                .ToList();
            return PageOf(products, request, p => p);
        }
    }

    private GuestProductInfo GuestProduct(UserData user, OrderData order, OrderLineData line)
    {
        var info = OrderLine(order, line);
        var start = line.FixedStartDayOffset is { } offset ? _today.AddDays(offset) : line.ValidDays != null ? _today.AddDays(order.PlacedDayOffset) : (DateTime?)null;
        var expiry = start != null && line.ValidDays is { } days ? start.Value.AddDays(days - 1) : (DateTime?)null;
        var expired = expiry < _today;
        return new GuestProductInfo
        {
            // The same line is always the same product.
            Reference = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(order.Reference + "/" + line.LineId))),
            Name = info.ProductDescription,
            Purchased = AtDay(order.PlacedDayOffset),
            StartDate = start,
            ExpiryDate = expiry,
            TotalScans = line.ScanDays,
            UsedScanDays = line.ScanDays,
            AvailableScanDays = line.ValidDays,
            Status = expired ? GuestProductStatus.Inactive : GuestProductStatus.Active,
            StatusDescription = expired ? "Expired" : "Active",
            IsPartiallyPaid = line.PaymentPlanId != null && order.Payments.Sum(p => p.Amount) < OrderTotal(order),
            IsPayee = true,
            PayeeName = FullNameOf(user),
            Reservations = info.Reservations.Select(r => new GuestReservationInfo
            {
                Id = r.ReservationId,
                CoreProductId = r.CoreProductId,
                ProductQuantity = line.Quantity,
                OrderLineId = line.LineId,
                EventId = r.EventId,
                EventStartTime = r.EventStartTime ?? default,
                EventEndTime = r.EventEndTime ?? default,
                EventDescription = r.EventName,
                RelatedEProductName = r.RelatedEProductName,
                Locator = order.Reference,
                CanReschedule = r.CanReschedule,
                AllowReschedule = r.AllowReschedule,
                EProductId = line.ProductId,
                EProductVariantId = line.VariantId,
                GuestId = user.Profile?.CoreGuestId
            }).ToList()
        };
    }

    // ---- Vouchers

    public VouchersInfo Vouchers(UserData user)
    {
        bool Past(VoucherData v) => v.RedeemedDayOffset != null || v.ExpiryDayOffset < 0;
        return new VouchersInfo
        {
            ActiveVouchers = user.Vouchers.Where(v => !Past(v)).Select(v => new ActiveVoucher
            {
                Code = v.Code,
                Description = v.Description,
                IssueDate = _today.AddDays(v.IssuedDayOffset),
                StartDate = AtDayOrNull(v.StartDayOffset),
                ValidFrom = AtDayOrNull(v.StartDayOffset),
                ExpiryDate = AtDayOrNull(v.ExpiryDayOffset),
                NumberOfRemainingUses = v.RemainingUses,
                RemainingValue = v.RemainingValue
            }).ToList(),
            PastVouchers = user.Vouchers.Where(Past).Select(v => new PastVoucher
            {
                Code = v.Code,
                Description = v.Description,
                IssueDate = _today.AddDays(v.IssuedDayOffset),
                EndDate = AtDayOrNull(v.RedeemedDayOffset ?? v.ExpiryDayOffset),
                Status = v.RedeemedDayOffset != null ? "Redeemed" : "Expired"
            }).ToList()
        };
    }

    // ---- Helpers

    private static OrderData FindOrder(UserData user, string reference) =>
        user.Orders.FirstOrDefault(o => string.Equals(o.Reference, reference, StringComparison.OrdinalIgnoreCase));

    private static string FullNameOf(UserData user) => $"{user.Profile?.FirstName} {user.Profile?.LastName}".Trim();

    private DateTimeOffset AtDay(int offset) => new(_today.AddDays(offset));

    private DateTime? AtDayOrNull(int? offset) => offset is { } days ? _today.AddDays(days) : null;

    private bool IsExtra(OrderLineData line) => line.ExtraId != null || FindProduct(line.ProductId)?.Type == EProductType.AddOn;

    /// <summary>
    /// A reservation can be made or moved until its event starts.
    /// </summary>
    private bool Bookable(EventData e) => Event(e).StartTime > DateTime.Now;

    /// <summary>
    /// The request's page of the items (all of them when it takes none), each turned by select.
    /// </summary>
    public static SearchResult<TOut> PageOf<TIn, TOut>(List<TIn> items, SearchReaderRequest request, Func<TIn, TOut> select) => new()
    {
        Content = items.Skip(Math.Max(0, request?.Skip ?? 0)).Take(request?.Take > 0 ? request.Take : items.Count).Select(select).ToList(),
        PageSize = request?.Take ?? 0,
        TotalElements = items.Count
    };

    private PaymentPlanData PlanOf(OrderLineData line) =>
        line.PaymentPlanId is { } id ? _data.PaymentPlans.FirstOrDefault(p => p.Id == id) : null;

    private decimal LineAmount(OrderLineData line) => line.LineTotal ?? Price(line.ProductId, line.VariantId, line.Quantity) ?? 0;

    /// <summary>
    /// The lines at what they cost, with the admin fee of each payment plan, less the promo code's discount.
    /// </summary>
    private decimal OrderTotal(OrderData order) => order.Lines.Sum(l => LineAmount(l) + (PlanOf(l)?.AdminFee ?? 0)) - order.Discount;

    private OrderLineInfo OrderLine(OrderData order, OrderLineData line)
    {
        var product = FindProduct(line.ProductId);
        var variant = product?.Variants.FirstOrDefault(v => v.Id == line.VariantId);
        var plan = PlanOf(line);
        var reservations = line.Reservations
            .Select(r => (Reservation: r, Event: FindEvent(r.EventId)))
            .Where(r => r.Event != null)
            .Select(r =>
            {
                var shown = Event(r.Event);
                var movable = Bookable(r.Event);
                return new OrderReservationInfo
                {
                    ReservationId = r.Reservation.Id,
                    CoreProductId = r.Event.CoreProductId,
                    EventId = r.Event.Id,
                    EventName = r.Event.Description,
                    EventStartTime = shown.StartTime,
                    EventEndTime = shown.EndTime,
                    RelatedEProductName = product?.Name,
                    CanReschedule = movable,
                    AllowReschedule = movable
                };
            }).ToList();
        return new OrderLineInfo
        {
            LineId = line.LineId,
            ProductDescription = line.ExtraId is { } extraId ? _data.Checkout.Extras.FirstOrDefault(e => e.Id == extraId)?.Name : $"{product?.Name} - {variant?.Name}",
            Quantity = line.Quantity,
            LineTotal = LineAmount(line),
            FixedStartDate = AtDayOrNull(line.FixedStartDayOffset),
            HasReservations = reservations.Count > 0,
            Reservations = reservations,
            HasPaymentPlan = plan != null,
            PaymentPlanDescription = plan?.Name,
            PaymentPlanAdminFee = plan?.AdminFee
        };
    }

    private OrderConfirmationLineInfo ConfirmationLine(OrderData order, OrderLineData line)
    {
        var info = OrderLine(order, line);
        return new()
        {
            LineId = line.LineId, OrderId = order.Reference, Name = info.ProductDescription, ProductDescription = info.ProductDescription,
            Quantity = line.Quantity, LineTotal = info.LineTotal, AddonLineInfo = new(), ProductComponents = new(), DisplayText = new(),
            Reservations = info.Reservations.Select(r => new ReservationInfo
            {
                EventId = r.EventId, EventName = r.EventName, ComponentProductId = r.CoreProductId,
                StartTime = r.EventStartTime ?? default, EndTime = r.EventEndTime ?? default
            }).ToList()
        };
    }

    /// <summary>
    /// The instalments of the order's payment plans, monthly from the day it was placed. The
    /// payments cover the lines paid in full first, then the instalments in date order.
    /// </summary>
    private List<(OrderLineData Line, OrderInstallmentInfo Info)> Installments(OrderData order)
    {
        var covered = order.Payments.Sum(p => p.Amount) + order.Discount - order.Lines.Where(l => PlanOf(l) == null).Sum(LineAmount);
        var placed = _today.AddDays(order.PlacedDayOffset);
        var description = (OrderLineData line) => OrderLine(order, line).ProductDescription;
        return order.Lines
            .Where(l => PlanOf(l) != null)
            .SelectMany(l => PaymentPlan(PlanOf(l), LineAmount(l)).Installments.Select((i, index) => (Line: l, Date: placed.AddMonths(index), i.BaseAndInclusiveTaxAmount)))
            .OrderBy(i => i.Date)
            .Select(i =>
            {
                covered -= i.BaseAndInclusiveTaxAmount;
                return (i.Line, new OrderInstallmentInfo
                {
                    ProductDescription = description(i.Line),
                    InstallmentDate = i.Date,
                    Amount = i.BaseAndInclusiveTaxAmount,
                    AmountWithSurcharge = i.BaseAndInclusiveTaxAmount,
                    Paid = covered >= 0
                });
            })
            .ToList();
    }
}
