namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// A voucher that can no longer be used; Status tells why (e.g. redeemed or expired).
/// </summary>
public class PastVoucher
{
    public string Code { get; set; }
    public string Description { get; set; }
    public DateTime? IssueDate { get; set; }
    public DateTime? EndDate { get; set; }
    public string Status { get; set; }
}
