namespace Evberel.Ecommerce.ViewModel.Shared.Models.Enums
{
    /// <summary>
    /// Paid is 0 and Cancelled is 4, following declaration order.
    /// </summary>
    public enum InstallmentStatus
    {
        Paid,
        Suspended,
        Pending,
        Failed,
        Cancelled
    }
}
