namespace Evberel.Ecommerce.Client.Shared.Components.Helpers
{
    /// <summary>
    /// Basket: the price comes before the quantity stepper. Review: the stepper shows only while
    /// editing and comes before the price.
    /// </summary>
    public enum ProductLineTemplateMode
    {
        Basket,
        Review,
    }
}
