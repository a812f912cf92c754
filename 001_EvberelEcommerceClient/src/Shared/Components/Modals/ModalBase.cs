using Evberel.Ecommerce.ViewModel.Shared.Services;
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals;

/// <summary>
/// Base of the dialog bodies that GlobalModal shows. It declares the Value, ValueChanged and
/// Options parameters that the host adds to every body, and records itself in Options so the
/// host can validate it before a Submit.
/// </summary>
public abstract class ModalBase : ComponentBase
{
    [Parameter]
    public object Value { get; set; }

    /// <summary>
    /// Updates the dialog's Value, which OnSubmitted then receives.
    /// </summary>
    [Parameter]
    public EventCallback<object> ValueChanged { get; set; }

    [Parameter]
    public InternalModal Options { get; set; }

    protected override void OnInitialized()
    {
        if (Options is not null)
        {
            Options.Reference = this;
        }

        base.OnInitialized();
    }

    /// <summary>
    /// Asked by the host before a confirmed Submit; false keeps the dialog open. A body with its
    /// own rules overrides it.
    /// </summary>
    public virtual Task<bool> Validate()
    {
        return Task.FromResult(true);
    }
}
