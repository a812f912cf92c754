using Evberel.Components.Client;

namespace Evberel.Components.Shared;

/// <summary>
/// Opens modals. EvberelModalProvider listens to ModalRequested and shows them.
/// </summary>
public interface IEvberelModalService
{
    event EventHandler<ModalRequestSource> ModalRequested;

    /// <summary>
    /// Completes when the modal closes; with no provider listening it never completes.
    /// </summary>
    Task<ModalResult> Open(ModalRequest request);
}
