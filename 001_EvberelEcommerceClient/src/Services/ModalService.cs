using System;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.ViewModel.Shared.Services;

/// <summary>
/// Opens dialogs in the GlobalModal host: Open raises ModalOpened for the host and completes when
/// the dialog is cancelled or submitted.
/// </summary>
public class ModalService
{
    public event EventHandler ModalOpened;

    public Task Open(ModalOptions options)
    {
        ModalOpened?.Invoke(this, new ModalEventArgs(options));
        return options._taskSource.Task;
    }
}
