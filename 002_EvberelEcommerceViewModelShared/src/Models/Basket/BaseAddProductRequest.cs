/*
 * Base request for putting a product into the basket. It covers the product, its variant, an
 * optional sub-variant and addon, and a quantity. It can also carry age group rules, reservations,
 * components, a fixed start date, a payment plan and a rental package. IsParent and the nullable
 * ParentReference link requests through their Reference Guids.
 */
using Evberel.CoreBusinessModule.Services.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class BaseAddProductRequest
{
	/// <summary>
	/// The product and variant ids are plain ints that default to 0 when unset, while the
	/// sub-variant and addon ids are nullable and may be left out.
	/// </summary>
	public int EProductId { get; set; }
	public int EProductVariantId { get; set; }
	public int? EProductSubVariantId { get; set; }
    public int? EProductAddonId { get; set; }
	public int Quantity { get; set; }
	public Guid Reference { get; set; } // Guid should be generated on client UI
	public bool IsParent { get; set; }
	public Guid? ParentReference { get; set; }
	public int? CoreGuestId { get; set; }
	public List<AgeGroupRuleInfo> AgeGroupRules { get; set; }
	public List<Reservation> Reservations { get; set; }
	public List<GenericProductComponentRequest> ProductComponents { get; set; }
    public DateTime? FixedStartDate { get; set; }
    public int? PaymentPlanId { get; set; }
	public int? RentalPackageId { get; set; }
	public bool IsTieredPriceProduct { get; set; }
}
