using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evberel.Ecommerce.Client.Shared.Components.Modals;

namespace Evberel.Ecommerce.ViewModel.Shared.Services;

/// <summary>
/// One dialog of the GlobalModal host: the body component with its parameters and a Value that
/// the body edits. The host assigns Cancel and Submit when it shows the dialog; OnSubmitted gets
/// the final Value, OnCancel runs when the dialog is dismissed.
/// </summary>
public class ModalOptions
{
    internal readonly TaskCompletionSource _taskSource = new();

    public ModalOptions(Type component, string title)
    {
        Component = component;
        Title = title;
    }

    public Type Component { get; }

    public string Title { get; }

    /// <summary>
    /// Hides the host's Cancel and Confirm buttons; the body then closes itself through Cancel or
    /// Submit.
    /// </summary>
    public bool HideDialogActions { get; set; }

    public IDictionary<string, object> Parameters { get; set; }

    public object Value { get; set; }

    public Action<object> OnSubmitted { get; set; }

    public Action OnCancel { get; set; }

    /// <summary>
    /// Asked with the current Value before submitting; false keeps the dialog open.
    /// </summary>
    public Func<object, bool> CanSubmit { get; set; }

    public Action Cancel { get; set; }

    public Func<Task> Submit { get; set; }

    /// <summary>
    /// Handed to the body as its Options parameter, so that the body can register itself for
    /// validation before the dialog submits.
    /// </summary>
    public InternalModal InternalModal { get; } = new();
}

/// <summary>
/// The link between a dialog and the body component shown in it.
/// </summary>
public class InternalModal
{
    public ModalBase Reference { get; set; }
}
