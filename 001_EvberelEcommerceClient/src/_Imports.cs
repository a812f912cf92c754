/*
 * Empty component base class declared in the client's root namespace.
 */
using Evberel.Ecommerce.ViewModel.Shared.Constants;

using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client
{
    public class _Imports:ComponentBase
    {
       

    }
}
