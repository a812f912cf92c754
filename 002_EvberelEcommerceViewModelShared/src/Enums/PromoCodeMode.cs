namespace Evberel.Ecommerce.ViewModel.Shared.Enums
{
    /// <summary>
    /// Apply is 0 and Remove is 1, following declaration order; None (2) is the mode before the
    /// basket is loaded.
    /// </summary>
    public enum PromoCodeMode
    {
        Apply,
        Remove,
        None
    }
}
