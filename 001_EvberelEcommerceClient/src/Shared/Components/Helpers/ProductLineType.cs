namespace Evberel.Ecommerce.Client.Shared.Components.Helpers
{
    /// <summary>
    /// How a product line takes its amount: Integer with a quantity editor, Boolean with a yes/no
    /// choice.
    /// </summary>
    public enum ProductLineType
    {
        Integer,
        Boolean,
    }
}
