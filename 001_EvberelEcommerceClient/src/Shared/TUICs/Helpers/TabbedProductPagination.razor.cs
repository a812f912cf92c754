/*
 * Renders a pagination bar of previous, numbered and next buttons from PageSize, TotalElements and
 * a zero-based CurrentPage. OnInitializedAsync creates the shared PaginationList. CreatePagination
 * refills that list whenever parameters are set or a page button is clicked, and BuildRenderTree
 * draws from it. A click turns the one-based page number back into a zero-based index, reports it
 * through OnPageChanged and rebuilds the list. An ellipsis is drawn after a first page marked
 * IsFirst and before a last page marked IsLast.
 */
using System.Threading.Tasks;
using Evberel.Ecommerce.Client.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.TUICs.Helpers;

public class TabbedProductPagination : ComponentBase
{
    /// <summary>
    /// This scope attribute is added to every element and markup fragment so the scoped styles
    /// apply to them.
    /// </summary>
    private const string CssScope = "b-ywkzw9b2z2";

    private const string EllipsisMarkup =
        "<li class=\"page-item\" b-ywkzw9b2z2><button class=\"page-link tabbed-pagination__button\" disabled tabindex=\"-1\" b-ywkzw9b2z2>\r\n                        ...\r\n                    </button></li>";

    [Parameter]
    public int PageSize { get; set; }

    [Parameter]
    public int TotalElements { get; set; }

    [Parameter]
    public int CurrentPage { get; set; }

    [Parameter]
    public EventCallback<int> OnPageChanged { get; set; }

    [Inject]
    private IStringLocalizer<TabbedProductPagination> _localizer { get; set; }
    /// <summary>
    /// This list is created once and then cleared and refilled in place by CreatePagination, and
    /// every render reads it.
    /// </summary>
    private PaginationList _pagination;

    /// <summary>
    /// Sequence numbers are constants tied to each call site, as render tree diffing expects, and
    /// must not be computed at run time.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "aria-label", "Pagination");
        builder.AddAttribute(2, CssScope);
        builder.OpenElement(3, "ul");
        builder.AddAttribute(4, "class", "pagination mb-2");
        builder.AddAttribute(5, CssScope);

        //Previous button
        if (_pagination.Previous != null)
        {
            builder.OpenElement(6, "li");
            builder.AddAttribute(7, "class", "page-item");
            builder.AddAttribute(8, CssScope);
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangePage(_pagination.Previous.Page)));
            builder.AddAttribute(11, "class", "page-link evberel-text--primary tabbed-pagination__button");
            builder.AddAttribute(12, CssScope);
            builder.AddMarkupContent(13, "<i class=\"bi bi-chevron-left\" b-ywkzw9b2z2></i>");
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(14, "<li class=\"page-item disabled\" tabindex=\"-1\" b-ywkzw9b2z2><button class=\"page-link tabbed-pagination__button\" b-ywkzw9b2z2><i class=\"bi bi-chevron-left\" b-ywkzw9b2z2></i></button></li>");
        }

        //Page buttons
        foreach (var page in _pagination.Pages)
        {
            // An ellipsis is drawn before the last page when pages are skipped ahead of it.
            if (page.IsLast)
            {
                builder.AddMarkupContent(15, EllipsisMarkup);
            }

            builder.OpenElement(16, "li");
            // The button is highlighted when its one-based number equals the zero-based
            // CurrentPage plus one.
            builder.AddAttribute(17, "class", "page-item " + (page.Page == CurrentPage + 1 ? "active" : ""));
            builder.AddAttribute(18, CssScope);
            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "class", "page-link evberel-text--primary tabbed-pagination__button");
            // The lambda captures the foreach variable, which is scoped per iteration, so each
            // button keeps its own page number.
            builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangePage(page.Page)));
            builder.AddAttribute(22, CssScope);
            builder.AddContent(23, page.Page);
            builder.CloseElement();
            builder.CloseElement();

            // An ellipsis is drawn after page 1 when pages are skipped after it.
            if (page.IsFirst)
            {
                builder.AddMarkupContent(24, EllipsisMarkup);
            }
        }

        //Next button
        if (_pagination.Next != null)
        {
            builder.OpenElement(25, "li");
            builder.AddAttribute(26, "class", "page-item");
            builder.AddAttribute(27, CssScope);
            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangePage(_pagination.Next.Page)));
            builder.AddAttribute(30, "class", "page-link evberel-text--primary tabbed-pagination__button");
            builder.AddAttribute(31, CssScope);
            builder.AddMarkupContent(32, "<i class=\"bi bi-chevron-right\" b-ywkzw9b2z2></i>");
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(33, "<li class=\"page-item disabled\" tabindex=\"-1\" b-ywkzw9b2z2><button disabled class=\"page-link tabbed-pagination__button\" b-ywkzw9b2z2><i class=\"bi bi-chevron-right\" b-ywkzw9b2z2></i></button></li>");
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        //Reset
        CurrentPage = 0;

        _pagination = new PaginationList();

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // The list is rebuilt on every parameter update, so new values of PageSize, TotalElements
        // or CurrentPage from the parent are picked up.
        CreatePagination();
        await base.OnParametersSetAsync();
    }

    private void ChangePage(int page)
    {
        //zero based
        CurrentPage = page - 1;

        // The callback receives the zero-based index and is not awaited, so the list below is
        // rebuilt without waiting for the parent's handler.
        OnPageChanged.InvokeAsync(CurrentPage);
        CreatePagination();
    }

    private void CreatePagination()
    {
        // With no page size or no elements the existing list is left as it is. On first use that
        // leaves only the disabled previous and next buttons.
        if (PageSize <= 0 || TotalElements <= 0)
            return;

        //Check if there are any Pages exist
        _pagination.Pages?.Clear();

        //The display text depends on the current page beeing visited
        _pagination.CurrentPage = CurrentPage;

        //Page elements must be rounded up
        _pagination.TotalPages = (int)System.Math.Max(1, System.Math.Ceiling((double)TotalElements / PageSize));
        // Previous and Next hold one-based page numbers. At index 5 (page 6) they are 5 and 7,
        // Previous is null at index 0 and Next is null at the last index.
        _pagination.Previous =
            CurrentPage == 0 ? null : new PaginationItem { Page = CurrentPage };
        _pagination.Next =
            (CurrentPage + 1) >= _pagination.TotalPages ? null : new PaginationItem { Page = CurrentPage + 2 };

        // The window starts at page 1 for the first two indexes and otherwise one page before the
        // current page.
        var minPage = _pagination.CurrentPage < 2 ? 1 : _pagination.CurrentPage;
        var maxPage = 3 + minPage;
        // maxPage becomes TotalPages when the window would reach it, and otherwise minPage + 2,
        // giving a three-page window.
        maxPage = _pagination.TotalPages <= maxPage ? _pagination.TotalPages : maxPage - 1;

        var bound = maxPage + minPage + 3;
        minPage -= minPage - bound > 0 ? bound : 0;
        //Add first page
        if (minPage > 1)
        {
            _pagination.Pages?.Add(new PaginationItem
            {
                Page = 1,
                IsFirst = !(2 == minPage)
            });
        }

        //minPage and maxPage changes depending on the view
        if (_pagination.TotalPages > 7)
        {
            minPage = minPage >= (_pagination.TotalPages - 3) ? _pagination.TotalPages - 4 : minPage;
            maxPage += minPage == 1 ? 2 : 0;
            maxPage += minPage == 2 ? 1 : 0;
        }

        //Add the pages between
        for (var i = minPage; i < maxPage + 1; i++)
        {
            _pagination.Pages?.Add(new PaginationItem
            {
                Page = i,
                Active = _pagination.CurrentPage + 1 == i
            });
        }

        //Add last page
        if (maxPage < _pagination.TotalPages)
        {
            _pagination.Pages?.Add(new PaginationItem
            {
                Page = _pagination.TotalPages,
                IsLast = !(_pagination.Pages[_pagination.Pages.Count - 3].Page == maxPage)
            });
        }

        // A re-render is requested because the list also changes after clicks, outside the normal
        // parameter flow.
        StateHasChanged();
    }
}
