// Stand-in for the shop's server-side data and business services: the in-memory store, seeded from shopdata.json, and the view models computed from it.
using System.Collections.Concurrent;
using System.Globalization;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using TraderX.Core.ContentManagement.Shared.Entities;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.SEOModule.Shared.Models;

namespace Evberel.Ecommerce.Server;

public class ShopStore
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
        ComponentProducts = variant.Components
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

    // ---- Baskets

    public VisitorBasket Basket(string visitorId) => _baskets.GetOrAdd(visitorId, _ => new VisitorBasket());

    public BasketInfo BasketInfo(VisitorBasket basket)
    {
        lock (basket)
        {
            var lines = basket.Lines.Select(TicketLine).ToList();
            var total = lines.Sum(l => l.LineTotalWithoutAdminFee);
            return new BasketInfo
            {
                OrderReference = basket.Lines.Count == 0 ? null : basket.OrderReference,
                TotalItems = lines.Sum(l => l.Quantity),
                TicketInfo = new BasketTicketInfo { Lines = lines },
                Subtotal = total,
                Total = total,
                BaseAndInclusiveTaxTotalDueNow = total
            };
        }
    }

    private TicketLineInfo TicketLine(BasketLine line)
    {
        var product = FindProduct(line.ProductId);
        var variant = product?.Variants.FirstOrDefault(v => v.Id == line.VariantId);
        return new TicketLineInfo
        {
            LineId = line.LineId,
            EProductId = line.ProductId,
            EProductType = product?.Type ?? default,
            CoreProductId = variant?.CoreProductId,
            ProductName = product?.Name,
            VariantName = variant?.Name,
            Quantity = line.Quantity,
            LineTotalWithoutAdminFee = (variant?.Price ?? 0) * line.Quantity,
            GrossLineTotal = (variant?.Price ?? 0) * line.Quantity,
            Unavailable = product == null || variant == null
        };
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

public class VisitorBasket
{
    public string OrderReference { get; } = "EV-" + Guid.NewGuid().ToString("N")[..8].ToUpperInvariant();
    public List<BasketLine> Lines { get; } = new();
}

public record BasketLine(string LineId, int ProductId, int VariantId, int Quantity);
