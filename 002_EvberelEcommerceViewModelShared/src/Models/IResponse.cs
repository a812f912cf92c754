/*
 * Contract for one result paired with an error list and a success flag.
 */
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public interface IResponse<TResult>
{
    public TResult Result { get; }

    public List<string> Errors { get; }

    public bool Success { get; }
}
