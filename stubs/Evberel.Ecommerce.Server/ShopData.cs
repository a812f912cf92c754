// Stand-in for the shop's database behind its server: the shape of the seed file shopdata.json.
using System.Text.Json;
using System.Text.Json.Serialization;
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using TraderX.Core.SEOModule.Shared.Models;

namespace Evberel.Ecommerce.Server;

public partial class ShopData
{
    public List<ECategoryResponse> Categories { get; set; } = new();
    public List<AttributeResponse> Attributes { get; set; } = new();
    public List<ProductData> Products { get; set; } = new();
    public List<UserData> Users { get; set; } = new();
    public List<PaymentPlanData> PaymentPlans { get; set; } = new();

    /// <summary>
    /// The site settings, in the shape BootstrapInfo carries them.
    /// </summary>
    public BootstrapInfo Settings { get; set; } = new();

    public ContentData Content { get; set; } = new();

    /// <summary>
    /// Web defaults (any name case) plus enum names and // comments, so the file stays readable.
    /// </summary>
    public static readonly JsonSerializerOptions ReadOptions = new(JsonSerializerDefaults.Web)
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
        Converters = { new JsonStringEnumConverter() }
    };

    public static ShopData Load(string path) =>
        JsonSerializer.Deserialize<ShopData>(File.ReadAllText(path), ReadOptions)
        ?? throw new InvalidDataException($"{path} holds no shop data.");
}

public class ProductData
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Slug { get; set; }
    public EProductType Type { get; set; }
    public string HeadLine { get; set; }
    public string PromoText { get; set; }
    public string Overview { get; set; }
    /// <summary>
    /// The image name; the server answers it with a blank placeholder picture.
    /// </summary>
    public string Image { get; set; }
    /// <summary>
    /// What the price is for, shown beside it ("per person").
    /// </summary>
    public string PriceText { get; set; }
    public bool Unavailable { get; set; }
    public List<ProductCategoryData> Categories { get; set; } = new();
    public List<int> AttributeValues { get; set; } = new();
    public EProductSEOResponse Seo { get; set; }
    public List<VariantData> Variants { get; set; } = new();
    public List<EventData> Events { get; set; } = new();
}

public class ProductCategoryData
{
    public int Id { get; set; }
    public int DisplayOrder { get; set; }
}

public class VariantData
{
    public int Id { get; set; }
    public int CoreProductId { get; set; }
    public string Name { get; set; }
    public string SubText { get; set; }
    public string AgeRange { get; set; }
    public decimal Price { get; set; }
    public int MinPurchaseLimit { get; set; }
    public int MaxPurchaseLimit { get; set; }
    public bool AvailableOnPaymentPlan { get; set; }
    public bool AskForStartDate { get; set; }
    public bool RequiresReservation { get; set; }
    public bool RequiresRentalPackageSelection { get; set; }
    public Dictionary<int, string> RentalPackages { get; set; } = new();
    public List<EProductComponentResponse> Components { get; set; } = new();
    /// <summary>
    /// A variant with sub-variants (and no core product of its own) is sold by its sub-variants'
    /// tier prices.
    /// </summary>
    public List<SubVariantData> SubVariants { get; set; } = new();
}

/// <summary>
/// A tiered sub-variant: a place of its own core product on some of the product's sessions, at a
/// price per session. BasePrice is the standard price, so a tier price below it is a saving.
/// </summary>
public class SubVariantData
{
    public int Id { get; set; }
    public int CoreProductId { get; set; }
    public string Name { get; set; }
    public decimal BasePrice { get; set; }

    /// <summary>
    /// The number of places left at or below which the product page says how many are left.
    /// </summary>
    public int HighlightLevel { get; set; }
    public List<TierPriceData> TierPrices { get; set; } = new();
}

public class TierPriceData
{
    public int EventId { get; set; }
    public decimal Price { get; set; }
}

/// <summary>
/// A bookable session. Its day is counted from the day the server starts, so the catalogue never
/// runs out of future sessions.
/// </summary>
public class EventData
{
    public int Id { get; set; }
    public int CoreProductId { get; set; }
    public string Description { get; set; }
    public int DayOffset { get; set; }
    public string Time { get; set; }
    public int Minutes { get; set; }
    public int Capacity { get; set; }
    public int Sold { get; set; }
}

/// <summary>
/// A payment plan offered on variants that are available on one: a deposit (with the admin fee) due
/// now and the rest in equal monthly instalments.
/// </summary>
public class PaymentPlanData
{
    public int Id { get; set; }
    public string Name { get; set; }
    public decimal DepositPercent { get; set; }
    public int Installments { get; set; }
    public decimal AdminFee { get; set; }
}

public partial class UserData
{
    public string LoginEmail { get; set; }
    public decimal StoredValueBalance { get; set; }
    public SimpleGuestProfile Profile { get; set; }
    /// <summary>
    /// The permissions the user's token carries (an enum's full name, a dot and the member), for staff.
    /// </summary>
    public List<string> Permissions { get; set; } = new();
}

public class ContentData
{
    /// <summary>
    /// The components of each TraderLayout scope ("home", a content page's slug, ...), in order.
    /// </summary>
    public Dictionary<string, List<PlacementData>> Layouts { get; set; } = new();
    public List<SlotData> Slots { get; set; } = new();
    public List<SeoData> Seo { get; set; } = new();
}

public class PlacementData
{
    /// <summary>
    /// The ILayoutComponent.Name of the component.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// What the content editor set for it; handed to the client as JSON text.
    /// </summary>
    public JsonElement? Model { get; set; }
}

public class SlotData
{
    public string Scope { get; set; }
    public string DataSource { get; set; }
    public List<PlacementData> Components { get; set; } = new();
}

public class SeoData
{
    public string Scope { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public List<SEOMetaTag> MetaTags { get; set; } = new();
}
