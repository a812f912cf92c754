/*
 * Declares one parameterless call that returns a BootstrapInfo.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IBootstrapApi
{
    Task<BootstrapInfo> GetBootstrap();
}
