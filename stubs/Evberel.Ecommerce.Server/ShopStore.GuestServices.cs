// Stand-in for the shop's guest-services back office: every user's orders with their activity log, resent emails (kept), and staff editing a visitor's basket.
using Evberel.ApplicationModule.Shared.Security.GuestServices;
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    /// <summary>
    /// The search filter keys the guest-services order search applies.
    /// </summary>
    public const string OrderReferenceFilter = "OrderReference", PlacedDateFilter = "PlacedDate", ChannelFilter = "Channel", StatusFilter = "Status";

    /// <summary>
    /// The activities added to orders by staff, by order reference (the placing ones are computed).
    /// </summary>
    private readonly Dictionary<string, List<OrderActivityInfo>> _orderActivities = new(StringComparer.OrdinalIgnoreCase);

    private readonly List<OrderEmailMessage> _orderEmails = new();

    /// <summary>
    /// The basket a staff member edits, by the staff member's login, with the staff member's own visitor id.
    /// </summary>
    private readonly Dictionary<string, EditSession> _editSessions = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// An order confirmation or receipt resent by staff, as it would have been mailed.
    /// </summary>
    public record OrderEmailMessage(string To, string OrderReference, ActionType Kind, DateTime Sent);

    public record EditSession(string GuestVisitorId, string OwnVisitorId, string OrderReference, int? LeadGuestId);

    public IReadOnlyList<OrderEmailMessage> OrderEmails
    {
        get { lock (_ordersLock) return _orderEmails.ToList(); }
    }

    public static bool HasPermission(UserData user, Enum permission) =>
        user?.Permissions.Contains($"{permission.GetType().FullName}.{permission}") == true;

    // ---- Orders of every user

    public SearchResult<OrderListInfo> SearchAllOrders(SearchReaderRequest request)
    {
        string Filter(string key) => request?.AppliedSearchAggregationFilters?.FirstOrDefault(f => f.Key == key)?.Items?.FirstOrDefault(i => i.Applied)?.Name;
        List<string> Filters(string key) => request?.AppliedSearchAggregationFilters?.FirstOrDefault(f => f.Key == key)?.Items?.Where(i => i.Applied).Select(i => i.Name).ToList() ?? new();
        var reference = Filter(OrderReferenceFilter);
        var placed = DateOnly.TryParse(Filter(PlacedDateFilter), out var day) ? day : (DateOnly?)null;
        var channels = Filters(ChannelFilter);
        var statuses = Filters(StatusFilter);
        var term = request?.SearchPattern?.Trim();
        lock (_ordersLock)
        {
            var orders = _data.Users.SelectMany(u => u.Orders.Select(o => (User: u, Order: o)))
                .Where(x => string.IsNullOrEmpty(reference) || x.Order.Reference.Contains(reference.Trim(), StringComparison.OrdinalIgnoreCase))
                .Where(x => string.IsNullOrEmpty(term) || FullNameOf(x.User).Contains(term, StringComparison.OrdinalIgnoreCase))
                .Where(x => placed == null || DateOnly.FromDateTime(_today.AddDays(x.Order.PlacedDayOffset)) == placed)
                .Where(x => channels.Count == 0 || channels.Contains(x.Order.Channel, StringComparer.OrdinalIgnoreCase))
                .Where(x => statuses.Count == 0 || statuses.Contains(x.Order.Status.ToString()))
                .OrderByDescending(x => x.Order.PlacedDayOffset).ToList();
            return PageOf(orders, request, x => new OrderListInfo
            {
                OrderReference = x.Order.Reference,
                Placed = AtDay(x.Order.PlacedDayOffset),
                PlacedBy = FullNameOf(x.User),
                Status = x.Order.Status,
                OrderTotal = OrderTotal(x.Order)
            });
        }
    }

    /// <summary>
    /// Any user's order, with its number in the store as its id; null when none has that reference.
    /// </summary>
    public OrderInfo AnyOrder(string reference)
    {
        var owner = OrderOwner(reference);
        if (owner == null)
            return null;
        var order = Order(owner, reference);
        order.Id = OrderId(reference);
        return order;
    }

    public List<OrderActivityInfo> OrderActivities(string reference)
    {
        lock (_ordersLock)
        {
            var owner = OrderOwner(reference);
            var order = owner == null ? null : FindOrder(owner, reference);
            if (order == null)
                return new();
            var placed = new List<OrderActivityInfo>
            {
                new() { Id = 1, ActionType = ActionType.OrderPlaced, Success = true, Message = "Order placed", TimeStamp = AtDay(order.PlacedDayOffset), CreatedBy = FullNameOf(owner) }
            };
            if (order.Status == Status.Confirmed)
                placed.Add(new() { Id = 2, ActionType = ActionType.OrderConfirmed, Success = true, Message = "Order confirmed", TimeStamp = AtDay(order.PlacedDayOffset), CreatedBy = "System" });
            return placed.Concat(_orderActivities.GetValueOrDefault(order.Reference) ?? new()).OrderByDescending(a => a.TimeStamp).ToList();
        }
    }

    /// <summary>
    /// What staff can do with an order: resend either email, and retry its integration.
    /// </summary>
    public List<string> OrderActions(int orderId) =>
        OrderReferenceOf(orderId) == null ? new()
            : new() { nameof(ResendConfirmationEmail), nameof(ResendReceiptEmail), nameof(RetryOrderIntegration) };

    public List<OrderActivityInfo> ResendConfirmationEmail(UserData staff, string reference, string to) =>
        ResendEmail(staff, reference, to, ActionType.OrderConfirmationEmailSent, "Order confirmation email sent to {0}");

    public List<OrderActivityInfo> ResendReceiptEmail(UserData staff, string reference, string to) =>
        ResendEmail(staff, reference, to, ActionType.ReceiptEmailSent, "Receipt email sent to {0}");

    /// <summary>
    /// Queues the order again for the shop's back office; nothing else integrates, so it succeeds.
    /// </summary>
    public List<OrderActivityInfo> RetryOrderIntegration(UserData staff, string reference)
    {
        AddActivity(staff, reference, ActionType.IntegrationQueued, true, "Order queued for integration");
        return OrderActivities(reference);
    }

    private List<OrderActivityInfo> ResendEmail(UserData staff, string reference, string to, ActionType kind, string message)
    {
        var valid = IsEmail(to);
        lock (_ordersLock)
        {
            if (valid && OrderOwner(reference) != null)
                _orderEmails.Add(new OrderEmailMessage(to.Trim(), reference, kind, DateTime.Now));
        }
        AddActivity(staff, reference, valid ? kind : kind + 1, valid, valid ? string.Format(message, to.Trim()) : $"Not a valid email address: {to}");
        return OrderActivities(reference);
    }

    private void AddActivity(UserData staff, string reference, ActionType type, bool success, string message)
    {
        lock (_ordersLock)
        {
            if (OrderOwner(reference) is not { } owner)
                return;
            var key = FindOrder(owner, reference).Reference;
            if (!_orderActivities.TryGetValue(key, out var list))
                _orderActivities[key] = list = new();
            list.Add(new OrderActivityInfo { Id = 3 + list.Count, ActionType = type, Success = success, Message = message, TimeStamp = DateTimeOffset.Now, CreatedBy = FullNameOf(staff) });
        }
    }

    private UserData OrderOwner(string reference)
    {
        lock (_ordersLock)
            return reference == null ? null : _data.Users.FirstOrDefault(u => FindOrder(u, reference) != null);
    }

    /// <summary>
    /// An order's id is its place among all orders, counting from 1 (orders are only ever added).
    /// </summary>
    private int OrderId(string reference)
    {
        lock (_ordersLock)
            return AllOrderReferences().FindIndex(r => string.Equals(r, reference, StringComparison.OrdinalIgnoreCase)) + 1;
    }

    private string OrderReferenceOf(int orderId)
    {
        lock (_ordersLock)
            return AllOrderReferences().ElementAtOrDefault(orderId - 1);
    }

    private List<string> AllOrderReferences() => _data.Users.SelectMany(u => u.Orders).Select(o => o.Reference).ToList();

    // ---- Visitors' baskets

    public IEnumerable<(string VisitorId, VisitorBasket Basket)> VisitorBaskets => _baskets.Select(b => (b.Key, b.Value));

    /// <summary>
    /// The baskets that hold something, by reference and by the name of a guest in them.
    /// </summary>
    public SearchResult<BasketSearchIndexInfo> SearchBaskets(SearchReaderRequest request)
    {
        var reference = request?.AppliedSearchAggregationFilters?.FirstOrDefault(f => f.Key == OrderReferenceFilter)?.Items?.FirstOrDefault(i => i.Applied)?.Name?.Trim();
        var term = request?.SearchPattern?.Trim();
        var found = VisitorBaskets.Select(b => b.Basket)
            .Select(b => (Basket: b, Info: BasketInfo(b)))
            .Where(b => b.Info.TotalItems > 0)
            .Select(b => new BasketSearchIndexInfo
            {
                OrderReference = b.Basket.OrderReference,
                GuestName = GuestNames(b.Basket),
                TotalItems = b.Info.TotalItems,
                Total = b.Info.Total,
                Operator = ActiveOperator(b.Basket.OrderReference)
            })
            .Where(b => string.IsNullOrEmpty(reference) || b.OrderReference.Contains(reference, StringComparison.OrdinalIgnoreCase))
            .Where(b => string.IsNullOrEmpty(term) || (b.GuestName ?? "").Contains(term, StringComparison.OrdinalIgnoreCase))
            .OrderBy(b => b.OrderReference).ToList();
        return PageOf(found, request, b => b);
    }

    private static string GuestNames(VisitorBasket basket)
    {
        lock (basket)
            return string.Join(", ", basket.Guests.Values.Select(g => $"{g.FirstName} {g.LastName}".Trim()).Where(n => n.Length > 0).Distinct());
    }

    /// <summary>
    /// Lets a staff member edit the basket with this reference in place of their own; answers why not, if so.
    /// </summary>
    public string StartEditing(UserData staff, string ownVisitorId, string orderReference)
    {
        if (!HasPermission(staff, Baskets.View))
            return "You may not edit guests' carts.";
        var guest = VisitorBaskets.FirstOrDefault(b => string.Equals(b.Basket.OrderReference, orderReference, StringComparison.OrdinalIgnoreCase));
        if (guest.Basket == null)
            return "That cart was not found.";
        if (ActiveOperator(guest.Basket.OrderReference) is { } name && EditedBy(staff)?.OrderReference != guest.Basket.OrderReference)
            return $"{name} is already assisting with that cart.";
        lock (_editSessions)
        {
            // Editing another basket first lets go of the one held.
            var own = _editSessions.TryGetValue(staff.LoginEmail, out var held) ? held.OwnVisitorId : ownVisitorId;
            if (held != null)
                _activeOperators.TryRemove(held.OrderReference, out _);
            _editSessions[staff.LoginEmail] = new EditSession(guest.VisitorId, own, guest.Basket.OrderReference, null);
            _activeOperators[guest.Basket.OrderReference] = staff.Profile?.FirstName ?? staff.LoginEmail;
        }
        return null;
    }

    /// <summary>
    /// Ends the staff member's editing session; answers the staff member's own visitor id, or null when none was held.
    /// </summary>
    public EditSession StopEditing(UserData staff)
    {
        lock (_editSessions)
        {
            if (staff == null || !_editSessions.Remove(staff.LoginEmail, out var session))
                return null;
            _activeOperators.TryRemove(session.OrderReference, out _);
            return session;
        }
    }

    public EditSession EditedBy(UserData staff)
    {
        lock (_editSessions)
            return staff != null && _editSessions.TryGetValue(staff.LoginEmail, out var session) ? session : null;
    }

    public bool CanSetLeadGuest(UserData staff) => HasPermission(staff, Baskets.Finalize) && EditedBy(staff) != null;

    /// <summary>
    /// Makes a guest of the store the lead guest of the basket the staff member edits; changing one
    /// already set gives the basket's stored-value payments back to whoever paid them, as the page
    /// warns. The basket as it now stands.
    /// </summary>
    public BasketInfo SetLeadGuest(UserData staff, int leadGuestId)
    {
        if (!CanSetLeadGuest(staff) || FindGuest(leadGuestId) is not { } guest)
            return null;
        EditSession held;
        lock (_editSessions)
        {
            held = EditedBy(staff);
            _editSessions[staff.LoginEmail] = held with { LeadGuestId = leadGuestId };
        }
        var basket = Basket(held.GuestVisitorId);
        if (held.LeadGuestId != null)
        {
            List<string> storedValue;
            lock (basket)
                storedValue = basket.Payments.Where(p => p.PaymentType == PaymentType.StoredValue).Select(p => p.Id).ToList();
            UserData payer;
            lock (_ordersLock)
                payer = _data.Users.FirstOrDefault(u => u.StoredValueHistory.Any(e => e.OrderReference == basket.OrderReference));
            storedValue.ForEach(id => ReverseStoredValuePayment(basket, payer, id));
        }
        return BasketInfo(basket);
    }

    /// <summary>
    /// The name of the lead guest staff chose for a basket they edit; none for any other basket.
    /// </summary>
    private string LeadGuestNameOf(VisitorBasket basket)
    {
        lock (_editSessions)
            return _editSessions.Values.FirstOrDefault(s => s.LeadGuestId != null && Basket(s.GuestVisitorId) == basket) is { LeadGuestId: { } id }
                && FindGuest(id) is { } lead ? $"{lead.FirstName} {lead.LastName}".Trim() : null;
    }

    /// <summary>
    /// The guests of the store (users and their friends and family) whose name or email holds the term.
    /// </summary>
    public SearchResult<SimpleGuestProfile> SearchGuests(SearchReaderRequest request)
    {
        var term = request?.SearchPattern?.Trim() ?? "";
        var found = People.Select(p => p.Profile)
            .Where(p => term.Length > 0 && ($"{p.FirstName} {p.LastName}".Contains(term, StringComparison.OrdinalIgnoreCase) || (p.ContactEmail ?? "").Contains(term, StringComparison.OrdinalIgnoreCase)))
            .OrderBy(p => p.LastName).ThenBy(p => p.FirstName).ToList();
        return PageOf(found, request, p => p);
    }
}
