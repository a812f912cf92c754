/*
 * Holds bootstrap data in a State wrapper, a CameFromLogin flag and an AuthReady completion
 * source; Init is asynchronous.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.ViewModel.Shared.State;

public interface IBootstrapState
{
    State<BootstrapInfo> Bootstrap { get; set; }

    bool CameFromLogin { get; set; }

    TaskCompletionSource AuthReady { get; set; }

    Task Init();
}
