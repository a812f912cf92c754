namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    /// <summary>
    /// Active is 0 and Past is 1, by declaration order.
    /// </summary>
    public enum VouchersView
    {
        Active,
        Past
    }
}
