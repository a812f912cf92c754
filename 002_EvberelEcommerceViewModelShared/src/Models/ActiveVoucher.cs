namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// A voucher the guest can still use. NumberOfRemainingUses is -1 for unlimited uses and null when
/// uses are not counted; RemainingValue is null for vouchers without a value. IssueDate is
/// DateTime.MinValue when unknown.
/// </summary>
public class ActiveVoucher
{
    public string Code { get; set; }
    public string Description { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? ValidFrom { get; set; }
    public DateTime? ExpiryDate { get; set; }
    public int? NumberOfRemainingUses { get; set; }
    public decimal? RemainingValue { get; set; }
    public bool CanRedeem { get; set; }
    public bool CanTransfer { get; set; }
}
