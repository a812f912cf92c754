/*
 * Describes one addon choice by id, quantity and EAddonType. Optional fields hold a nullable
 * yes/no response, a payment plan, a fixed start date with a flag for asking it, and a rental
 * package.
 */
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class GenericAddonRequest
{
	public int Id { get; set; }

	public int Quantity { get; set; }
	public EAddonType Type { get; set; }
	public bool? Response { get; set; } 
	public int? PaymentPlanId { get; set; }
	public DateTime? FixedStartDate { get; set; }
    public bool AsksForStartDate { get; set; }
	public int? RentalPackageId { get; set; }
}
