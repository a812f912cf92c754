/*
 * Holds per-product search state: the selected date, whether it moved, whether a search is running
 * and the events found. Each instance creates its own debounce token source, and a with-expression
 * copy shares that same source.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Evberel.Ecommerce.Client.Shared.Models;

public record ProductComponentResult
{
    public int CoreProductId { get; set; }
    public bool IsSearching { get; set; }
    public DateTime SelectedDate { get; set; }
    public bool HasMovedDate { get; set; }
    public List<EProductEventResponse> Events { get; set; }
    public CancellationTokenSource DebounceCancellationTokenSource;

    public ProductComponentResult()
    {
        DebounceCancellationTokenSource = new CancellationTokenSource();
    }
}
