// Stand-in for the shop's checkout payment service: promo codes, the payments applied to a basket (stored value from the user's balance, the providers through the billing stand-in) and placing the order.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    /// <summary>
    /// Every order placed here, by reference, with the visitor and user (if any) who placed it.
    /// </summary>
    private readonly ConcurrentDictionary<string, PlacedOrder> _placedOrders = new(StringComparer.OrdinalIgnoreCase);

    private readonly RSA _triCardDogKey = RSA.Create(2048);

    /// <summary>
    /// The discount a promo code gives on a total: its share, to the cent; none for no code.
    /// </summary>
    public decimal PromoDiscount(string code, decimal total) =>
        FindPromoCode(code) is { } promo ? Math.Round(total * promo.PercentOff / 100m, 2, MidpointRounding.AwayFromZero) : 0;

    private PromoCodeData FindPromoCode(string code) =>
        string.IsNullOrWhiteSpace(code) ? null : _data.PromoCodes.FirstOrDefault(p => string.Equals(p.Code, code.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Applies a promo code to the basket (an empty code removes it); answers why not, if so.
    /// </summary>
    public List<string> ApplyPromoCode(VisitorBasket basket, string code)
    {
        lock (basket)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                basket.PromoCode = null;
                return new();
            }
            if (FindPromoCode(code) is not { } promo)
                return new() { "That promo code is not valid." };
            if (basket.Payments.Count > 0)
                return new() { "Remove the payments already made before changing the promo code." };
            basket.PromoCode = promo.Code;
            return new();
        }
    }

    /// <summary>
    /// The payment types the bootstrap settings enable; stored value only for a signed-in user.
    /// </summary>
    private List<PaymentType> PaymentMethods(UserData user)
    {
        var settings = _data.Settings.CentralizedSettings;
        var methods = new List<PaymentType>();
        if (user != null && settings?.EnableStoredValuePayment == true)
            methods.Add(PaymentType.StoredValue);
        if (settings?.TriCardDogSettings?.Enabled == true)
            methods.Add(PaymentType.TriCardDog);
        if (settings?.WindcaveSettings?.Enabled == true)
            methods.Add(PaymentType.Windcave);
        if (_data.Settings.AfterpayConfiguration?.UseAfterpay == true)
            methods.Add(PaymentType.ButtonCheckout);
        if (settings?.WorldlineOnlineEftposSettings?.Enabled == true)
            methods.Add(PaymentType.OnlineEftpos);
        return methods;
    }

    public List<string> ChangePaymentType(VisitorBasket basket, int paymentType)
    {
        if (!Enum.IsDefined(typeof(PaymentType), paymentType))
            return new() { "That payment type is not offered." };
        lock (basket)
            basket.SelectedPaymentType = (PaymentType)paymentType;
        return new();
    }

    /// <summary>
    /// Keeps the billing address given at payment with the basket, and as the signed-in user's
    /// own when they ask to save it; answers why not, if so.
    /// </summary>
    public List<string> AssignBillingAddress(VisitorBasket basket, UserData user, GuestBillingAddressRequest request)
    {
        if (request?.BillingAddressInfo is not { } address)
            return new() { "Enter a billing address." };
        if (user != null && request.SaveChanges && UpdateBillingAddress(user, address) is { } errors)
            return errors.Errors.Select(e => e.Message).ToList();
        lock (basket)
            basket.BillingAddress = address;
        return new();
    }

    /// <summary>
    /// What is still to pay now: the amount due now less the payments applied.
    /// </summary>
    public decimal Outstanding(VisitorBasket basket)
    {
        var dueNow = BasketInfo(basket).BaseAndInclusiveTaxTotalDueNow;
        lock (basket)
            return dueNow - basket.Payments.Sum(p => p.Amount);
    }

    /// <summary>
    /// Pays part or all of what is outstanding from the signed-in user's stored value, which is
    /// taken from their balance at once; answers why not, if so.
    /// </summary>
    public List<string> PayUsingStoredValue(VisitorBasket basket, UserData user, decimal amount)
    {
        if (user == null)
            return new() { "Sign in to pay with your stored value." };
        if (amount <= 0)
            return new() { "Enter an amount to pay." };
        if (amount > Outstanding(basket))
            return new() { "That is more than is left to pay." };
        lock (basket)
            lock (user)
            {
                if (amount > user.StoredValueBalance)
                    return new() { "Your balance is not enough for that amount." };
                AddStoredValue(user, -amount, "Online order", basket.OrderReference);
                basket.Payments.Add(new PaymentInfo
                {
                    Id = Guid.NewGuid().ToString("N"), Amount = amount, PaymentType = PaymentType.StoredValue,
                    Description = _data.Settings.StoredValueSettings?.StoredValueAlias ?? "Stored Value"
                });
                return new();
            }
    }

    /// <summary>
    /// Takes a stored-value payment off the basket and gives it back to the user's balance.
    /// </summary>
    public List<string> ReverseStoredValuePayment(VisitorBasket basket, UserData user, string paymentId)
    {
        if (user == null)
            return new() { "Sign in to change your stored value payment." };
        lock (basket)
            lock (user)
            {
                var payment = basket.Payments.FirstOrDefault(p => p.Id == paymentId && p.PaymentType == PaymentType.StoredValue);
                if (payment == null)
                    return new() { "That payment is no longer on the order." };
                basket.Payments.Remove(payment);
                AddStoredValue(user, payment.Amount, "Online order", basket.OrderReference);
                return new();
            }
    }

    /// <summary>
    /// Charges what is outstanding through a provider (the billing stand-in) and, when paid, places
    /// the order (or, for an account top-up, adds to the balance); answers the confirmation page's
    /// address, or why the payment was not taken.
    /// </summary>
    public PaymentResponse CapturePayment(VisitorBasket basket, UserData user, string visitorId, CapturePaymentRequest request)
    {
        if (request.StoredValueTopUp)
            return CaptureTopUp(user, visitorId, request);
        var outstanding = Outstanding(basket);
        if (outstanding <= 0)
            return PaymentResponse.FromError("There is nothing left to pay.");
        if (!TryCharge(user?.LoginEmail ?? visitorId, outstanding, out var reference))
            return PaymentResponse.FromError("Your payment was declined: no money was taken.");
        lock (basket)
            basket.Payments.Add(new PaymentInfo { Id = reference, Amount = outstanding, PaymentType = request.PaymentType, Description = request.PaymentType.ToString() });
        var placed = TryPlaceOrder(basket, user, visitorId);
        return placed.Success ? PaymentResponse.FromResult("/checkout/confirmation/" + placed.Result.Id) : PaymentResponse.FromError(placed.Errors.First());
    }

    /// <summary>
    /// Turns a basket whose payments cover what is due now into an order: kept with the signed-in
    /// user's orders, and the basket emptied. Answers why not, if so.
    /// </summary>
    public OrderConfirmationResponse TryPlaceOrder(VisitorBasket basket, UserData user, string visitorId)
    {
        lock (basket)
        {
            var info = BasketInfo(basket);
            if (info.IsEmpty)
                return new OrderConfirmationResponse { Errors = new() { "Your cart is empty." } };
            var paid = basket.Payments.Sum(p => p.Amount);
            if (paid < info.BaseAndInclusiveTaxTotalDueNow)
                return new OrderConfirmationResponse { Errors = new() { "The order is not paid in full yet." } };
            // The buyer's unsigned waivers that they may sign go to their account, where the confirmation's button leads.
            var unsigned = user == null ? new() : basket.Waivers.Where(w => w.Waiver.Signed == null && w.Permission != WaiverSigningPermission.CannotSign).Select(w => w.Waiver).ToList();
            lock (_waiverLock)
                unsigned.ForEach(w => w.Holder = user.LoginEmail);
            var confirmation = new OrderConfirmationInfo
            {
                Id = info.OrderReference,
                OrderReference = info.OrderReference,
                Placed = _today,
                SubTotal = info.Subtotal,
                Total = info.Total,
                TotalWithSurcharge = info.Total,
                TotalSaving = info.Savings,
                TotalPaid = paid,
                AddedTaxInfos = new(),
                IncludedTaxInfos = new(),
                Guests = info.GuestInfos.Select(g => new OrderConfirmationGuestInfo
                {
                    GuestId = g.Id, Label = g.Label, Lines = g.Lines.Select(l => ConfirmationLine(info.OrderReference, l)).ToList()
                }).ToList(),
                TicketLines = info.TicketInfo.Lines.Select(l => ConfirmationLine(info.OrderReference, l)).ToList(),
                ExtraLines = info.ExtrasInfo.Lines.Select(l => ConfirmationLine(info.OrderReference, l)).ToList(),
                Payments = basket.Payments.ToList(),
                ShouldShowManageWaiver = unsigned.Count > 0
            };
            if (user != null)
                AddOrder(user, new OrderData
                {
                    Reference = info.OrderReference,
                    Channel = "Online",
                    Status = Status.Confirmed,
                    Lines = basket.Lines.Select(l => new OrderLineData
                    {
                        LineId = l.LineId, ProductId = l.ProductId, VariantId = l.VariantId, Quantity = l.Quantity,
                        Guest = l.GuestReference is { } g ? Name(basket.Guests.GetValueOrDefault(g)) : null,
                        FixedStartDayOffset = l.FixedStartDate is { } start ? (int)(start.Date - _today).TotalDays : null,
                        PaymentPlanId = l.PaymentPlanId,
                        LineTotal = TicketLine(l).LineTotalWithoutAdminFee,
                        Reservations = l.EventIds.Select(id => new ReservationData { Id = id, EventId = id }).ToList()
                    }).Concat(basket.Extras.Select(e => new OrderLineData
                    {
                        LineId = e.LineId, ExtraId = e.ExtraId, Quantity = e.Quantity, LineTotal = ExtraLineInfo(e).LineTotalWithoutAdminFee
                    })).ToList(),
                    Discount = info.Savings,
                    Payments = basket.Payments.Select(p => new PaymentData { Type = p.Description, Amount = p.Amount }).ToList()
                });
            _placedOrders[info.OrderReference] = new PlacedOrder(visitorId, user, confirmation);
            Clear(basket);
            basket.PromoCode = null;
            basket.Payments.Clear();
            basket.SelectedPaymentType = null;
            basket.OrderReference = VisitorBasket.NewOrderReference();
            return new OrderConfirmationResponse { Result = confirmation };
        }
    }

    private static OrderConfirmationLineInfo ConfirmationLine(string orderId, BasketLineInfo line) => new()
    {
        LineId = line.LineId,
        OrderId = orderId,
        Name = line.ProductName,
        ProductDescription = line.ProductName,
        VariantName = line.VariantName,
        Quantity = line.Quantity,
        SalePrice = line.Quantity == 0 ? null : line.LineTotalWithoutAdminFee / line.Quantity,
        LineTotal = line.LineTotalWithoutAdminFee,
        FixedStartDate = line.FixedStartDate,
        RentalPackage = line.RentalPackage,
        PaymentPlan = line.PaymentPlan,
        Reservations = line.Reservations ?? new(),
        AddonLineInfo = new(),
        ProductComponents = new(),
        DisplayText = new()
    };

    /// <summary>
    /// An order placed here, for the visitor who placed it or the user it was placed for; null for
    /// anyone else.
    /// </summary>
    public OrderConfirmationInfo PlacedOrderFor(string id, string visitorId, UserData user) =>
        id != null && _placedOrders.TryGetValue(id, out var placed) && (placed.VisitorId == visitorId || (user != null && placed.User == user))
            ? placed.Confirmation : null;

    /// <summary>
    /// The public key card numbers are encrypted with (base64 DER, as a PEM body) and the terminal
    /// id put in front of the card number.
    /// </summary>
    public TriCardDogEncryptionDetailsResponse TriCardDogEncryptionDetails() => new()
    {
        HostTid = "STUB0001",
        Key = Convert.ToBase64String(_triCardDogKey.ExportSubjectPublicKeyInfo())
    };

    private record PlacedOrder(string VisitorId, UserData User, OrderConfirmationInfo Confirmation);
}

public partial class VisitorBasket
{
    public string PromoCode { get; set; }
    public List<PaymentInfo> Payments { get; } = new();
    public PaymentType? SelectedPaymentType { get; set; }

    /// <summary>
    /// The billing address a visitor who is not signed in gave at payment.
    /// </summary>
    public GuestBillingAddressInfo BillingAddress { get; set; }
}
