using Evberel.Ecommerce.Client.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components;

/// <summary>
/// Pager for lists whose page lives in the "page" query value (one-based). A click navigates to
/// the same address with the new page, and the page that owns the list reloads from its
/// LocationChanged handler. Shows the arrows, the first and last pages and the pages either side
/// of the current one, with ellipses for the gaps; optionally a page-size picker.
/// </summary>
public partial class Pagination : IDisposable
{
    private static readonly int[] TakeOptions = { 10, 25, 50 };

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IStringLocalizer<Pagination> _localizer { get; set; }

    [Parameter]
    public int PageSize { get; set; }

    [Parameter]
    public int TotalElements { get; set; }

    /// <summary>
    /// Raised before the navigation to the clicked page.
    /// </summary>
    [Parameter]
    public EventCallback OnPageClicked { get; set; }

    /// <summary>
    /// Shows the page-size picker, bound through Take and OnTakeChanged.
    /// </summary>
    [Parameter]
    public bool DisplayTake { get; set; }

    [Parameter]
    public int Take { get; set; }

    [Parameter]
    public EventCallback<int> OnTakeChanged { get; set; }

    private PaginationList _pagination = new();

    /// <summary>
    /// Zero-based, read from the "page" query value.
    /// </summary>
    private int _currentPage;

    /// <summary>
    /// The fixed sizes, plus the current Take when it is none of them.
    /// </summary>
    private IEnumerable<int> _takeOptions => TakeOptions.Append(Take).Where(t => t > 0).Distinct().OrderBy(t => t);

    protected override void OnInitialized()
    {
        _currentPage = ReadCurrentPage();
        // Removed in Dispose; the NavigationManager outlives this component.
        _navigationManager.LocationChanged += HandleLocationChanged;
    }

    protected override void OnParametersSet()
    {
        BuildPagination();
    }

    /// <summary>
    /// Goes back to the first page, for when the list behind the pager has changed. Nothing
    /// happens when the first page is already shown.
    /// </summary>
    public void ResetPagination()
    {
        if (_currentPage == 0)
        {
            return;
        }

        NavigateToPage(1);
    }

    private async Task ChangePage(int page)
    {
        await OnPageClicked.InvokeAsync();
        NavigateToPage(page);
    }

    private void NavigateToPage(int page)
    {
        _navigationManager.NavigateTo(_navigationManager.GetUriWithQueryParameter("page", page));
    }

    private Task ChangeTake(ChangeEventArgs args)
    {
        if (int.TryParse(args.Value?.ToString(), out var take))
        {
            return OnTakeChanged.InvokeAsync(take);
        }

        return Task.CompletedTask;
    }

    private void HandleLocationChanged(object sender, LocationChangedEventArgs args)
    {
        var currentPage = ReadCurrentPage();
        if (currentPage == _currentPage)
        {
            return;
        }

        _currentPage = currentPage;
        BuildPagination();
        // Raised by the NavigationManager, outside this component's own events.
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// "page=3" gives 2; a missing, unreadable or non-positive value gives 0.
    /// </summary>
    private int ReadCurrentPage()
    {
        var query = QueryHelpers.ParseQuery(new Uri(_navigationManager.Uri).Query);
        if (query.TryGetValue("page", out var value) && int.TryParse(value, out var page))
        {
            return Math.Max(0, page - 1);
        }

        return 0;
    }

    /// <summary>
    /// Pages are one-based here. The window is the current page with one either side; page 1 and
    /// the last page are always shown, and IsFirst / IsLast on them mark a gap after page 1 and
    /// before the last page. With 10 pages on page 5: 1 … 4 5 6 … 10.
    /// </summary>
    private void BuildPagination()
    {
        _pagination = new PaginationList();
        if (PageSize <= 0 || TotalElements <= 0)
        {
            return;
        }

        _pagination.TotalPages = (int)Math.Ceiling((double)TotalElements / PageSize);
        _pagination.CurrentPage = Math.Min(_currentPage, _pagination.TotalPages - 1);

        var currentPage = _pagination.CurrentPage + 1;
        _pagination.Previous = currentPage > 1 ? new PaginationItem { Page = currentPage - 1 } : null;
        _pagination.Next = currentPage < _pagination.TotalPages ? new PaginationItem { Page = currentPage + 1 } : null;

        var windowStart = Math.Max(1, currentPage - 1);
        var windowEnd = Math.Min(_pagination.TotalPages, currentPage + 1);

        if (windowStart > 1)
        {
            _pagination.Pages.Add(new PaginationItem { Page = 1, IsFirst = windowStart > 2 });
        }

        for (var page = windowStart; page <= windowEnd; page++)
        {
            _pagination.Pages.Add(new PaginationItem { Page = page, Active = page == currentPage });
        }

        if (windowEnd < _pagination.TotalPages)
        {
            _pagination.Pages.Add(new PaginationItem { Page = _pagination.TotalPages, IsLast = windowEnd < _pagination.TotalPages - 1 });
        }
    }

    public void Dispose()
    {
        _navigationManager.LocationChanged -= HandleLocationChanged;
    }
}
