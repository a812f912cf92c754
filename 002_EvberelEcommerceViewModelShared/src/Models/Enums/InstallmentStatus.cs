namespace Evberel.Ecommerce.ViewModel.Shared.Models.Enums
{
    /// <summary>
    /// Paid is 0 and Cancelled is 4, following declaration order; Overdue (5) is an instalment
    /// past its due date and still unpaid.
    /// </summary>
    public enum InstallmentStatus
    {
        Paid,
        Suspended,
        Pending,
        Failed,
        Cancelled,
        Overdue
    }
}
