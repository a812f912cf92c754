/*
 * Holds the default name string for stored value.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Constants;

public static class StoredValueConstants
{
    public const string DefaultName = "Stored Value";
}
