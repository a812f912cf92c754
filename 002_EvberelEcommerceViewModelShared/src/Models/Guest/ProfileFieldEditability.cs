namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

/// <summary>
/// How a guest may change a profile field. The account pages use Editable, Disabled and
/// ReadOnlyIfExists; checkout uses the equal-valued CanEdit, CannotEdit and CanEditIfBlank.
/// </summary>
public enum ProfileFieldEditability
{
    Editable,
    Disabled,
    ReadOnlyIfExists,
    CanEdit = Editable,
    CannotEdit = Disabled,
    CanEditIfBlank = ReadOnlyIfExists
}
