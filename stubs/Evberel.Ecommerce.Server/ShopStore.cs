// Stand-in for the shop's server-side data and business services: the in-memory store, seeded from shopdata.json, and the view models computed from it.
using System.Collections.Concurrent;
using System.Globalization;
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;
using TraderX.Core.ContentManagement.Shared.Entities;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.SEOModule.Shared.Models;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    private readonly ShopData _data;
    private readonly DateTime _today;

    /// <summary>
    /// One basket per visitor, keyed by the visitor cookie.
    /// </summary>
    private readonly ConcurrentDictionary<string, VisitorBasket> _baskets = new();

    public ShopStore(ShopData data, DateTime today)
    {
        _data = data;
        _today = today.Date;
    }

    public IReadOnlyList<UserData> Users => _data.Users;

    public UserData FindUser(string loginEmail) =>
        _data.Users.FirstOrDefault(u => string.Equals(u.LoginEmail, loginEmail, StringComparison.OrdinalIgnoreCase));

    // ---- Site settings

    public BootstrapInfo Bootstrap() => _data.Settings;

    // ---- Catalogue

    public IEnumerable<ProductData> Products => _data.Products;

    public ProductData FindProduct(int id) => _data.Products.FirstOrDefault(p => p.Id == id);

    public EProductCategoriesResponse Categories() => new()
    {
        Categories = _data.Categories,
        Attributes = _data.Attributes
    };

    public IEnumerable<ProductData> ProductsInCategory(int categoryId) =>
        _data.Products
            .Where(p => p.Categories.Any(c => c.Id == categoryId))
            .OrderBy(p => p.Categories.First(c => c.Id == categoryId).DisplayOrder);

    public EProductLiteResponse Lite(ProductData product)
    {
        var lite = new EProductLiteResponse
        {
            SmallImageUrl = ImageUrl(product),
            Unavailable = product.Unavailable,
            ECategoryProductInfos = product.Categories
                .Select(c => new ECategoryProductInfo { Id = c.Id, Name = CategoryName(c.Id), DisplayOrder = c.DisplayOrder })
                .ToList(),
            ProductAttributes = product.AttributeValues
                .Select(v => new EProductAttributeInfo { Id = v, AttributeId = AttributeOf(v) })
                .Where(a => a.AttributeId != 0)
                .ToList()
        };
        FillBase(lite, product);
        return lite;
    }

    public EProductResponse Full(ProductData product)
    {
        var full = new EProductResponse
        {
            Type = product.Type,
            Overview = product.Overview,
            ProductSeo = product.Seo ?? new EProductSEOResponse { Title = product.Name, SEOFriendlyPageName = product.Slug },
            EProductVariantInfos = product.Variants.Select((v, i) => Variant(product, v, i)).ToList(),
            AvailableEventFilterAttributes = new()
        };
        FillBase(full, product);
        return full;
    }

    public List<EProductEventResponse> Events(int coreProductId) =>
        _data.Products
            .SelectMany(p => p.Events)
            .Where(e => e.CoreProductId == coreProductId)
            .Select(Event)
            .OrderBy(e => e.StartTime)
            .ToList();

    private void FillBase(EProductBaseResponse target, ProductData product)
    {
        target.Id = product.Id;
        target.Name = product.Name;
        target.Slug = product.Slug;
        target.HeadLine = product.HeadLine;
        target.PromoText = product.PromoText;
        target.ImageUrl = ImageUrl(product);
        // The price shown on stamps and heroes is the lowest variant price.
        target.DisplayPrice = product.Variants.Count == 0 ? 0 : product.Variants.Min(v => v.Price);
        target.DisplayPriceText = product.PriceText;
        target.IsTieredPriceProduct = false;
    }

    private EProductVariantResponse Variant(ProductData product, VariantData variant, int index) => new()
    {
        Id = variant.Id,
        CoreProductId = variant.CoreProductId,
        Name = variant.Name,
        ProductName = product.Name,
        SubText = variant.SubText,
        AgeRange = variant.AgeRange,
        DisplayOrder = index + 1,
        Price = variant.Price,
        IsCoreProductActive = true,
        Unavailable = product.Unavailable,
        MinPurchaseLimit = variant.MinPurchaseLimit,
        MaxPurchaseLimit = variant.MaxPurchaseLimit,
        AvailableOnPaymentPlan = variant.AvailableOnPaymentPlan,
        AskForStartDate = variant.AskForStartDate,
        RequiresReservation = variant.RequiresReservation,
        RequiresRentalPackageSelection = variant.RequiresRentalPackageSelection,
        RentalPackageOptions = variant.RentalPackages,
        DateRangeStartDate = variant.AskForStartDate ? _today : null,
        ValidityEndDate = variant.AskForStartDate ? _today.AddDays(120) : null,
        ComponentProducts = variant.Components,
        EProductSubVariantInfos = variant.SubVariants.Select((s, i) => new EProductSubVariantResponse
        {
            Id = s.Id, CoreProductId = s.CoreProductId, Name = s.Name, DisplayOrder = i + 1,
            AgeGroupRules = AgeGroupRules(new[] { s.CoreProductId }).CoreProductAgeGroupRules[s.CoreProductId]
        }).ToList()
    };

    private EProductEventResponse Event(EventData e)
    {
        var start = _today.AddDays(e.DayOffset).Add(TimeSpan.Parse(e.Time ?? "09:00", CultureInfo.InvariantCulture));
        var remaining = Math.Max(0, e.Capacity - e.Sold);
        return new EProductEventResponse
        {
            Id = e.Id,
            Description = e.Description,
            StartTime = start,
            EndTime = start.AddMinutes(e.Minutes),
            RemainingCapacity = remaining,
            Reservable = remaining > 0,
            NotReservableRestrictionInPlace = false
        };
    }

    private static string ImageUrl(ProductData product) =>
        "/images/products/" + (string.IsNullOrEmpty(product.Image) ? product.Slug : product.Image) + ".png";

    private string CategoryName(int id) => _data.Categories.FirstOrDefault(c => c.Id == id)?.Name;

    private int AttributeOf(int valueId) =>
        _data.Attributes.FirstOrDefault(a => a.ValueOptions.Any(v => v.Id == valueId))?.Id ?? 0;

    // ---- Prices and payment plans

    /// <summary>
    /// The tier prices of these core products on their sessions from one date to another (from
    /// today when no dates), each with the places its session has left.
    /// </summary>
    public List<TieredPriceSummaryInfo> TierPrices(IEnumerable<int> coreProductIds, DateTime? from = null, DateTime? to = null)
    {
        var ids = (coreProductIds ?? Enumerable.Empty<int>()).ToHashSet();
        lock (_ordersLock)
            return _data.Products.SelectMany(p => p.Variants).SelectMany(v => v.SubVariants).Where(s => ids.Contains(s.CoreProductId))
                .SelectMany(s => s.TierPrices.Select(t => (Sub: s, Tier: t, Event: FindEvent(t.EventId))))
                .Where(x => x.Event != null)
                .Select(x => new TieredPriceSummaryInfo
                {
                    CoreProductId = x.Sub.CoreProductId, EventId = x.Event.Id, PriceDate = Event(x.Event).StartTime!.Value,
                    Price = x.Tier.Price, BasePrice = x.Sub.BasePrice, Remaining = Math.Max(0, x.Event.Capacity - x.Event.Sold),
                    HighlightLevel = x.Sub.HighlightLevel
                })
                .Where(p => p.PriceDate.Date >= (from ?? _today).Date && (to == null || p.PriceDate.Date <= to.Value.Date))
                .OrderBy(p => p.PriceDate)
                .ToList();
    }

    /// <summary>
    /// The lowest tier price with places left of each of these core products, from today.
    /// </summary>
    public List<TieredPriceSummaryInfo> LowestTierPrices(IEnumerable<int> coreProductIds) =>
        TierPrices(coreProductIds).Where(p => p.Remaining > 0).GroupBy(p => p.CoreProductId).Select(g => g.MinBy(p => p.Price)).ToList();

    /// <summary>
    /// What one item of a line costs: for a sub-variant its session's tier price, else the variant's price.
    /// </summary>
    private static decimal UnitPrice(VariantData variant, SubVariantData sub, IEnumerable<int> eventIds) =>
        sub != null
            ? sub.TierPrices.Where(t => eventIds.Contains(t.EventId)).Select(t => t.Price).DefaultIfEmpty(sub.BasePrice).First()
            : variant?.Price ?? 0;

    /// <summary>
    /// The line total of a quantity of a variant; null when the product or variant is not in the catalogue.
    /// </summary>
    public decimal? Price(int productId, int variantId, int quantity) =>
        FindProduct(productId)?.Variants.FirstOrDefault(v => v.Id == variantId) is { } variant
            ? variant.Price * Math.Max(0, quantity)
            : null;

    /// <summary>
    /// The payment plans of the data file, worked out for a line amount; none for a variant that is not
    /// available on a payment plan.
    /// </summary>
    public List<PaymentPlanResponse> PaymentPlans(int productId, int variantId, decimal lineAmount)
    {
        var variant = FindProduct(productId)?.Variants.FirstOrDefault(v => v.Id == variantId);
        if (variant is not { AvailableOnPaymentPlan: true } || lineAmount <= 0)
            return new();
        return _data.PaymentPlans.Select(plan => PaymentPlan(plan, lineAmount)).ToList();
    }

    private PaymentPlanResponse PaymentPlan(PaymentPlanData plan, decimal lineAmount)
    {
        var deposit = Math.Round(lineAmount * plan.DepositPercent / 100m, 2);
        var rest = lineAmount - deposit;
        var each = Math.Round(rest / plan.Installments, 2);
        var installments = new List<PaymentPlanInstallmentResponse>
        {
            new() { InstallmentDate = _today, BaseAndInclusiveTaxAmount = deposit + plan.AdminFee, DueNow = true }
        };
        for (var i = 1; i <= plan.Installments; i++)
        {
            // The last instalment takes the rounding remainder, so the instalments add up to the line.
            var amount = i == plan.Installments ? rest - each * (plan.Installments - 1) : each;
            installments.Add(new() { InstallmentDate = _today.AddMonths(i), BaseAndInclusiveTaxAmount = amount });
        }
        return new PaymentPlanResponse
        {
            PaymentPlanId = plan.Id,
            PaymentPlanName = plan.Name,
            AdminFeeBaseAndInclusive = plan.AdminFee,
            DepositBaseAndInclusive = deposit,
            Installments = installments
        };
    }

    // ---- Baskets

    public VisitorBasket Basket(string visitorId) => _baskets.GetOrAdd(visitorId, _ => new VisitorBasket());

    /// <summary>
    /// The first name of the staff member who holds a basket for editing, by order reference; none holds a visitor's.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> _activeOperators = new();

    public string ActiveOperator(string orderReference) =>
        orderReference != null && _activeOperators.TryGetValue(orderReference, out var name) ? name : null;

    /// <summary>
    /// Adds the requested lines to the basket; answers the reasons it added none, if any.
    /// </summary>
    public List<string> AddProducts(VisitorBasket basket, List<GenericRequest> requests)
    {
        var errors = new List<string>();
        var lines = new List<BasketLine>();
        var boughtFor = new List<(BasketLine, int?)>();
        foreach (var request in requests.Where(r => r.Quantity > 0))
        {
            var product = FindProduct(request.ProductId);
            var variant = product?.Variants.FirstOrDefault(v => v.Id == request.VariantId);
            if (product == null || variant == null || product.Unavailable)
            {
                errors.Add($"Product {request.ProductId} is not available.");
                continue;
            }
            if (request.Quantity < Math.Max(1, variant.MinPurchaseLimit) || (variant.MaxPurchaseLimit > 0 && request.Quantity > variant.MaxPurchaseLimit))
            {
                errors.Add($"{product.Name} ({variant.Name}): choose between {Math.Max(1, variant.MinPurchaseLimit)} and {variant.MaxPurchaseLimit}.");
                continue;
            }
            var eventIds = new[] { request.EventId }
                .Concat(request.ProductComponents.Select(c => c.EventId))
                .Where(id => id != null).Select(id => id!.Value).Distinct().ToList();
            // A variant with sub-variants is bought as one of them, for a session it has a tier price on.
            var sub = variant.SubVariants.FirstOrDefault(s => s.Id == request.SubVariantId);
            if (variant.RequiresReservation && eventIds.Count == 0 || variant.SubVariants.Count > 0 && (sub == null || eventIds.Count == 0))
            {
                errors.Add($"{product.Name}: choose a session.");
                continue;
            }
            if (eventIds.Any(id => FindEvent(id) is not { } e || e.Capacity - e.Sold < request.Quantity
                || (sub == null ? e.CoreProductId != variant.CoreProductId : !sub.TierPrices.Any(t => t.EventId == id))))
            {
                errors.Add($"{product.Name}: that session is not available.");
                continue;
            }
            var plan = request.PaymentPlanId is { } planId && variant.AvailableOnPaymentPlan
                ? _data.PaymentPlans.FirstOrDefault(p => p.Id == planId)
                : null;
            var line = new BasketLine(Guid.NewGuid().ToString("N"), product.Id, variant.Id, request.Quantity)
            {
                EventIds = eventIds,
                SubVariantId = sub?.Id,
                FixedStartDate = variant.AskForStartDate ? request.FixedStartDate?.Date : null,
                RentalPackageId = request.RentalPackageId,
                // The guest flow's products are bought for a guest; a new person has no basket
                // guest yet, so the selection's own reference becomes the new guest's.
                GuestReference = request.GuestReference ?? (IsForAGuest(product.Type) ? request.ProductSelectionStateReference : null),
                PaymentPlanId = plan?.Id
            };
            lines.Add(line);
            boughtFor.Add((line, request.CoreGuestId));
        }
        if (errors.Count == 0 && lines.Count == 0)
            errors.Add("No product selected.");
        if (errors.Count > 0)
            return errors;
        lock (basket)
        {
            basket.Lines.AddRange(lines);
            BuyForProfiles(basket, boughtFor);
        }
        HoldPlaces(lines, 1);
        return errors;
    }

    /// <summary>
    /// Removes the lines (or optional extras) with these ids; answers why it removed none, if so.
    /// </summary>
    public List<string> DeleteLines(VisitorBasket basket, IEnumerable<string> lineIds)
    {
        var ids = (lineIds ?? Enumerable.Empty<string>()).Where(id => !string.IsNullOrEmpty(id)).ToHashSet();
        lock (basket)
        {
            HoldPlaces(basket.Lines.Where(l => ids.Contains(l.LineId)), -1);
            return basket.Lines.RemoveAll(l => ids.Contains(l.LineId)) + basket.Extras.RemoveAll(e => ids.Contains(e.LineId)) > 0
                ? new() : new() { "That item is no longer in the cart." };
        }
    }

    /// <summary>
    /// Removes a guest, which is removing every line held for that guest.
    /// </summary>
    public List<string> DeleteGuest(VisitorBasket basket, Guid guestReference)
    {
        lock (basket)
        {
            basket.Guests.Remove(guestReference);
            HoldPlaces(basket.Lines.Where(l => l.GuestReference == guestReference), -1);
            return basket.Lines.RemoveAll(l => l.GuestReference == guestReference) > 0 ? new() : new() { "That guest is no longer in the cart." };
        }
    }

    /// <summary>
    /// Empties the basket; its places on sessions go back unless the lines became an order's.
    /// </summary>
    public void Clear(VisitorBasket basket, bool releasePlaces = false)
    {
        lock (basket)
        {
            if (releasePlaces)
                HoldPlaces(basket.Lines, -1);
            basket.Lines.Clear();
            basket.Guests.Clear();
            basket.Extras.Clear();
            basket.Waivers.Clear();
        }
    }

    /// <summary>
    /// Takes a line off its payment plan, so it is paid in full now.
    /// </summary>
    public List<string> DeletePaymentPlan(VisitorBasket basket, string lineId)
    {
        lock (basket)
        {
            var index = basket.Lines.FindIndex(l => l.LineId == lineId);
            if (index < 0)
                return new() { "That item is no longer in the cart." };
            if (basket.Lines[index].PaymentPlanId == null)
                return new() { "That item has no payment plan." };
            basket.Lines[index] = basket.Lines[index] with { PaymentPlanId = null };
            return new();
        }
    }

    /// <summary>
    /// Takes (1) or gives back (-1) the places the lines hold on their sessions.
    /// </summary>
    private void HoldPlaces(IEnumerable<BasketLine> lines, int direction)
    {
        lock (_ordersLock)
            foreach (var line in lines.ToList())
                foreach (var e in line.EventIds.Select(FindEvent).Where(e => e != null))
                    e.Sold = Math.Max(0, e.Sold + direction * line.Quantity);
    }

    private static bool IsForAGuest(EProductType type) =>
        type is EProductType.Standard or EProductType.Membership or EProductType.Experience;

    public BasketInfo BasketInfo(VisitorBasket basket)
    {
        var leadGuest = LeadGuestNameOf(basket);
        lock (basket)
        {
            var lines = basket.Lines.Select(TicketLine).Cast<BasketLineInfo>().Concat(basket.Extras.Select(ExtraLineInfo)).ToList();
            var subtotal = lines.Sum(l => l.LineTotalWithoutAdminFee);
            // A promo code's discount comes off the total and off what is due now.
            var discount = PromoDiscount(basket.PromoCode, subtotal);
            var total = subtotal - discount;
            var dueNow = Math.Max(0, lines.Sum(l => l.PaymentPlan?.Installments.Where(i => i.DueNow).Sum(i => i.BaseAndInclusiveTaxAmount) ?? l.LineTotalWithoutAdminFee) - discount);
            var guests = basket.Lines.Where(l => l.GuestReference != null).Select(l => l.GuestReference!.Value).Distinct().ToList();
            return new BasketInfo
            {
                OrderReference = lines.Count == 0 ? null : basket.OrderReference,
                LeadGuestName = leadGuest,
                PromoCode = basket.PromoCode,
                TotalItems = lines.Sum(l => l.Quantity),
                HasWaivers = NeedsWaivers(basket),
                // Lines for a guest are listed under that guest; the others are plain tickets.
                GuestInfos = guests.Select((reference, i) => GuestInfo(basket, reference, i)).ToList(),
                TicketInfo = new BasketTicketInfo { Lines = basket.Lines.Where(l => l.GuestReference == null).Select(TicketLine).ToList() },
                ExtrasInfo = new BasketExtraInfo { Lines = basket.Extras.Select(ExtraLineInfo).ToList() },
                BasketPaymentPlans = lines.Where(l => l.PaymentPlan != null).Select(l => l.PaymentPlan).ToList(),
                Subtotal = subtotal,
                Total = total,
                Savings = discount,
                TotalPaymentPlan = lines.Any(l => l.PaymentPlan != null) ? total - dueNow : null,
                BaseAndInclusiveTaxTotalDueNow = dueNow,
                BaseAndInclusiveTaxTotalPaymentPlan = total - dueNow
            };
        }
    }

    /// <summary>
    /// The checkout state of a basket: the questions its guests are asked, the profiles the user (if
    /// signed in) may choose for them, the extras on offer, the payment types offered and the
    /// payments applied so far.
    /// </summary>
    public CheckoutInfo CheckoutInfo(VisitorBasket basket, UserData user = null)
    {
        var info = BasketInfo(basket);
        List<GuestQuestionnaire> questionnaires;
        lock (basket)
            questionnaires = GuestQuestionnaires(basket);
        var profiles = ProfilesFor(user);
        List<PaymentInfo> payments;
        PaymentType? selected;
        lock (basket)
        {
            payments = basket.Payments.ToList();
            selected = basket.SelectedPaymentType;
        }
        return new CheckoutInfo
        {
            BasketInfo = info,
            AddedTaxInfos = new(),
            IncludedTaxInfos = new(),
            GuestQuestionnaires = questionnaires,
            AllProfiles = profiles,
            LeadGuestProfile = profiles.FirstOrDefault(p => p.IsAuthenticatedUser),
            OptionalExtras = _data.Checkout.Extras,
            AvailablePaymentMethods = PaymentMethods(user),
            AppliedPayments = payments,
            SelectedPaymentType = selected ?? default,
            StoredValueBalance = user?.StoredValueBalance ?? 0,
            StoredValueTransactionBalance = user?.StoredValueBalance ?? 0,
            DisplayStoredValueBalance = user != null,
            PaymentPlanInstallmentSummaries = new(),
            ShowGuestDetailsStep = info.HasGuests,
            OrderTotalWithSurcharge = info.Total,
            TotalToBePaidViaPaymentPlan = info.BaseAndInclusiveTaxTotalPaymentPlan,
            OutstandingBalanceDueNow = info.BaseAndInclusiveTaxTotalDueNow - payments.Sum(p => p.Amount)
        };
    }

    private EventData FindEvent(int id) => _data.Products.SelectMany(p => p.Events).FirstOrDefault(e => e.Id == id);

    private TicketLineInfo TicketLine(BasketLine line) => FillLine(new TicketLineInfo { EProductId = line.ProductId }, line);

    private GuestRequiredProductLineInfo GuestLine(BasketLine line) => FillLine(new GuestRequiredProductLineInfo { EProductId = line.ProductId }, line);

    private T FillLine<T>(T target, BasketLine line) where T : BasketLineInfo
    {
        var product = FindProduct(line.ProductId);
        var variant = product?.Variants.FirstOrDefault(v => v.Id == line.VariantId);
        var sub = variant?.SubVariants.FirstOrDefault(s => s.Id == line.SubVariantId);
        var total = UnitPrice(variant, sub, line.EventIds) * line.Quantity;
        var plan = line.PaymentPlanId is { } planId ? _data.PaymentPlans.FirstOrDefault(p => p.Id == planId) : null;
        target.LineId = line.LineId;
        target.EProductType = product?.Type ?? default;
        target.CoreProductId = sub?.CoreProductId ?? variant?.CoreProductId;
        target.ProductName = product?.Name;
        target.VariantName = variant?.Name;
        target.Quantity = line.Quantity;
        target.LineTotalWithoutAdminFee = total;
        target.Unavailable = product == null || variant == null;
        target.FixedStartDate = line.FixedStartDate;
        target.MinimumStartDate = line.FixedStartDate == null ? null : _today;
        target.MaximumStartDate = line.FixedStartDate == null ? null : LastStartDate;
        target.RentalPackageId = line.RentalPackageId;
        target.RentalPackageOptions = variant?.RentalPackages ?? new();
        target.RentalPackage = line.RentalPackageId is { } package && variant?.RentalPackages.TryGetValue(package, out var name) == true ? name : null;
        target.PaymentPlan = plan == null ? null : PaymentPlan(plan, total);
        target.Reservations = line.EventIds.Select(FindEvent).Where(e => e != null).Select(e =>
        {
            var shown = Event(e);
            return new ReservationInfo
            {
                EventId = e.Id, EventName = e.Description, ComponentProductId = e.CoreProductId,
                ComponentProductName = sub?.Name ?? variant?.Name, StartTime = shown.StartTime ?? default, EndTime = shown.EndTime ?? default
            };
        }).ToList();
        return target;
    }

    // ---- Content management and SEO

    public ContentResponse Layout(string scope) =>
        Response(_data.Content.Layouts
            .FirstOrDefault(l => string.Equals(l.Key, scope?.Trim(), StringComparison.OrdinalIgnoreCase)).Value);

    public ContentResponse Slot(string scope, string dataSource) =>
        Response(_data.Content.Slots
            .FirstOrDefault(s => SameScope(s.Scope, scope) && string.Equals(s.DataSource ?? "", dataSource ?? "", StringComparison.OrdinalIgnoreCase))
            ?.Components);

    /// <summary>
    /// The content pages: every layout scope that is not the home page.
    /// </summary>
    public IEnumerable<string> ContentPages => _data.Content.Layouts.Keys.Where(k => !string.Equals(k, "home", StringComparison.OrdinalIgnoreCase));

    public SEOResponse Seo(string scope, string name)
    {
        var entry = _data.Content.Seo.FirstOrDefault(s =>
            string.Equals(s.Scope, scope, StringComparison.OrdinalIgnoreCase)
            && string.Equals(s.Name ?? "", name ?? "", StringComparison.OrdinalIgnoreCase));
        // A scope with no entry keeps the page's own title and adds no tags.
        return new SEOResponse { Title = entry?.Title, MetaTags = entry?.MetaTags ?? new() };
    }

    private static ContentResponse Response(List<PlacementData> placements) => new()
    {
        Components = (placements ?? new()).Select(p => new ComponentPlacement
        {
            Name = p.Name,
            Model = p.Model is { } model && model.ValueKind != System.Text.Json.JsonValueKind.Null ? System.Text.Json.JsonSerializer.Serialize(model) : null
        }).ToList()
    };

    // Slot scopes are assembly-qualified type names; spacing after the comma does not matter.
    private static bool SameScope(string a, string b) =>
        string.Equals(a?.Replace(" ", ""), b?.Replace(" ", ""), StringComparison.OrdinalIgnoreCase);
}

public partial class VisitorBasket
{
    public string OrderReference { get; set; } = NewOrderReference();
    public static string NewOrderReference() => "EV-" + Guid.NewGuid().ToString("N")[..8].ToUpperInvariant();
    public List<BasketLine> Lines { get; } = new();
}

public record BasketLine(string LineId, int ProductId, int VariantId, int Quantity)
{
    public List<int> EventIds { get; init; } = new();
    public int? SubVariantId { get; init; }
    public DateTime? FixedStartDate { get; init; }
    public int? RentalPackageId { get; init; }
    public Guid? GuestReference { get; init; }
    public int? PaymentPlanId { get; init; }
}
