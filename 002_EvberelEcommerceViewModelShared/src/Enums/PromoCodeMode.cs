namespace Evberel.Ecommerce.ViewModel.Shared.Enums
{
    /// <summary>
    /// Apply is 0 and Remove is 1, following declaration order.
    /// </summary>
    public enum PromoCodeMode
    {
        Apply,
        Remove
    }
}
