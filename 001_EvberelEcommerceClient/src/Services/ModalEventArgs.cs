using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Services;

/// <summary>
/// The dialog that ModalService was asked to open.
/// </summary>
public class ModalEventArgs : EventArgs
{
    public ModalEventArgs(ModalOptions options)
    {
        Options = options;
    }

    public ModalOptions Options { get; }
}
