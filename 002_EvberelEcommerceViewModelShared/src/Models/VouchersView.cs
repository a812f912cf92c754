namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    /// <summary>
    /// ActiveVouchers is 0 and PastVouchers is 1, by declaration order.
    /// </summary>
    public enum VouchersView
    {
        ActiveVouchers,
        PastVouchers
    }
}
