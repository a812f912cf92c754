/*
 * Groups one product's purchase and validity dates, its scan counts, its status and description,
 * its payment state, and the reservations made with it. StartDate, ExpiryDate and the three scan
 * counts are nullable because they can be absent for a product.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

/// <summary>
/// A product owned by the signed-in guest, as listed on the account products page.
/// </summary>
public class GuestProductInfo
{
    public Guid Reference { get; set; }
    public string Name { get; set; }
    public string OnlineDescription { get; set; }
    public DateTimeOffset Purchased { get; set; }
    public DateTimeOffset? StartDate { get; set; }
    public DateTimeOffset? ExpiryDate { get; set; }
    public int? TotalScans { get; set; }
    public int? UsedScanDays { get; set; }
    public int? AvailableScanDays { get; set; }
    public GuestProductStatus Status { get; set; }
    public string StatusDescription { get; set; }
    public bool IsPartiallyPaid { get; set; }
    /// <summary>
    /// IsPayee and PayeeName concern who pays for the product, alongside IsPartiallyPaid.
    /// </summary>
    public bool IsPayee { get; set; }
    public string PayeeName { get; set; }
    public bool IsTieredPriced { get; set; }
    /// <summary>
    /// Starts empty, so a product without reservations has an empty list rather than null.
    /// </summary>
    public List<GuestReservationInfo> Reservations { get; set; } = new();
}
