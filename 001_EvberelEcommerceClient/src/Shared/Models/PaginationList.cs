/*
 * Holds computed pagination state: optional previous and next targets, the total and current page,
 * and the page buttons. Pages starts as an empty list so items can be added at once.
 */
using System.Collections.Generic;

namespace Evberel.Ecommerce.Client.Shared.Models;

public class PaginationList
{
    public PaginationItem Previous { get; set; }
    public PaginationItem Next { get; set; }
    public int TotalPages { get; set; }
    public int CurrentPage { get; set; }
    public List<PaginationItem> Pages { get; set; } = new List<PaginationItem>();
}

public class PaginationItem
{
    public bool IsFirst { get; set; }
    public bool IsLast { get; set; }
    public bool Active { get; set; }
    public int Page { get; set; }
}
