/*
 * Cache slot for BootstrapService's wrapper; it is null until a fetch stores a value.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.StateManagement.State
{
    public class BootstrapState
    {
        public BootstrapInfo? BootstrapInfo { get; set; }
    }
}
