namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// The signed-in guest's vouchers: those still usable and those used up, expired or cancelled.
/// </summary>
public class VouchersInfo
{
    public List<ActiveVoucher> ActiveVouchers { get; set; } = new();
    public List<PastVoucher> PastVouchers { get; set; } = new();
}
