/*
 * Picks the Bootstrap validation class for a form field from its EditContext state. An untouched
 * valid field gets nothing and any field with messages gets "is-invalid". A modified valid field
 * gets "is-valid" only when showValid was true at construction.
 */
using Microsoft.AspNetCore.Components.Forms;

namespace Evberel.Ecommerce.Client.Services;

public class BootstrapFieldClassProvider : FieldCssClassProvider
{
    private readonly bool _showValid;

    public BootstrapFieldClassProvider(bool showValid = false)
    {
        _showValid = showValid;
    }

    public override string GetFieldCssClass(EditContext editContext, in FieldIdentifier fieldIdentifier)
    {
        var isValid = !editContext.GetValidationMessages(fieldIdentifier).Any();

        if (!editContext.IsModified(fieldIdentifier) && isValid)
        {
            return string.Empty;
        }

        if (!isValid)
        {
            return "is-invalid";
        }

        return _showValid ? "is-valid" : string.Empty;
    }
}
