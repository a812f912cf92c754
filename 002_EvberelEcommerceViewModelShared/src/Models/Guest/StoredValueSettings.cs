namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

public class StoredValueSettings
{
    /// <summary>
    /// Display name for stored value; callers fall back to "Stored Value" when it is blank.
    /// </summary>
    public string StoredValueAlias { get; set; }
}
