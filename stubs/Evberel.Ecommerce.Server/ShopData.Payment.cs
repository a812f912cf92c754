// Stand-in for the shop's database behind its server: the seed file's promo codes.
namespace Evberel.Ecommerce.Server;

public partial class ShopData
{
    public List<PromoCodeData> PromoCodes { get; set; } = new();
}

/// <summary>
/// A promo code and the share of the basket's total it takes off.
/// </summary>
public class PromoCodeData
{
    public string Code { get; set; }
    public decimal PercentOff { get; set; }
}
