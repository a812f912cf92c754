using System;
using System.Collections.Generic;

namespace Evberel.Ecommerce.Client.State.Services;

/// <summary>
/// Errors defaults to null despite the annotation, so readers must check it before enumerating.
/// </summary>
public record AddedProductResult(
    bool Succeeded,
    BasketStatus Status = BasketStatus.NoError,
    string Reason = "",
    Dictionary<Guid, IEnumerable<string>> Errors = default!);
