/*
 * Describes one requested basket line as plain settable data: product, variant, optional
 * sub-variant and quantity, plus add-ons, product components and optional payment-plan, guest,
 * event and rental details. Both lists start empty, and no member computes or checks anything.
 */
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public record GenericRequest()
{
    public int ProductId { get; set; }
    public int VariantId { get; set; }
    public int? SubVariantId { get; set; }
    public int Quantity { get; set; }

    public List<GenericAddonRequest> Addons { get; set; } = new List<GenericAddonRequest>();

    public int? PaymentPlanId { get; set; }

    public Guid? ProductSelectionStateReference { get; set; }

    public Guid? GuestReference { get; set; }

    public int? CoreGuestId { get; set; }

    public int? EventId { get; set; }

    public int? EventSeriesId { get; set; }
    
    /// <summary>
    /// Settable flag only; nothing in this record sets or derives it.
    /// </summary>
    public bool IsValid { get; set; }

    public EProductType Type { get; set; }

    public List<GenericProductComponentRequest> ProductComponents { get; set; } =
        new List<GenericProductComponentRequest>();

    public bool AsksForStartDate { get; set; } = false;
    public DateTime? FixedStartDate { get; set; }
    public int? RentalPackageId { get; set; }
    public string? PaymentPlanOptionValidationMessage { get; set; }
}
