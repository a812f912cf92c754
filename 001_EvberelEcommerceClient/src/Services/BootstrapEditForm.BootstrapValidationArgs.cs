using Microsoft.AspNetCore.Components.Forms;

namespace Evberel.Ecommerce.Client.Services;

public partial class BootstrapEditForm
{
    /// <summary>
    /// Handed to HandleValidationRequested when the form validates, so the page can add its own
    /// messages (or clear earlier ones) in the form's message store, keyed by field.
    /// </summary>
    public class BootstrapValidationArgs
    {
        public BootstrapValidationArgs(ValidationMessageStore validationMessageStore)
        {
            ValidationMessageStore = validationMessageStore;
        }

        public ValidationMessageStore ValidationMessageStore { get; }
    }
}
