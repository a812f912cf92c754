/*
 * A hand-built Blazor modal that searches guest profiles through the guest services API. The user
 * picks a table row and, in some cases, a relationship, and Confirm closes the modal with both.
 * When a warning title or content is supplied, a warning panel shows first and the search view
 * appears only after Continue. A search-text edit, a page-size change or a navigation back to the
 * same path reruns SearchGuests. SearchGuests reads the shared _searchString, _take and
 * _currentPage fields and stores what the render methods draw. OnInitializedAsync subscribes to
 * LocationChanged, and Dispose unsubscribes.
 */
using System.Linq.Expressions;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.EvberelTable;
using Evberel.Ecommerce.Client.Shared.Models.Guest_Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.Client.Pages.Account.Components;

public class GlobalGuestSearchModal : ComponentBase, IDisposable
{
    /// <summary>
    /// Added as a valueless attribute to every element this component renders itself, so that
    /// styles keyed on this attribute apply to them.
    /// </summary>
    private const string CssScope = "b-76x4lt34f9";

    /// <summary>
    /// SVG path markup passed unchanged as the search field's Icon.
    /// </summary>
    private const string SearchIcon = "<path fill=\"currentColor\" d=\"M16.781 15.678h.326l6.397 6.397a1.01 1.01 0 0 1-1.43 1.429l-6.455-6.456-.124-.125-.14.108a9.4 9.4 0 1 1 1.676-1.675l-.25.322ZM9.601 17A7.4 7.4 0 1 0 9.6 2.2a7.4 7.4 0 0 0 0 14.8Z\" />";

    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private IGuestServicesApi _guestServicesApi { get; set; } = null!;
    [Inject] IStringLocalizer<GlobalGuestSearchModal> _localizer { get; set; } = null!;

    /// <summary>
    /// Cascaded modal handle; Cancel dismisses the modal and Close returns the chosen guest and
    /// relationship to the opener.
    /// </summary>
    [CascadingParameter] public ModalInstance Instance { get; set; } = default!;
    [Parameter] public string Title { get; set; } = string.Empty;
    /// <summary>
    /// Rendered as a select only when a guest is selected, IsLeadGuestPresent is true and the list
    /// has at least one entry.
    /// </summary>
    [Parameter] public List<Relationship>? RelationshipTypes { get; set; } = default!;
    [Parameter] public bool IsLeadGuestPresent { get; set; }
    [Parameter] public string WarningTitle { get; set; } = string.Empty;
    [Parameter] public string WarningContent { get; set; } = string.Empty;

    SimpleGuestProfile? _selectedGuestProfile;
    /// <summary>
    /// Stays null unless the user changes the relationship select, so Close can return a null id.
    /// </summary>
    int? _selectedRelationshipId;

    /// <summary>
    /// Created in OnInitializedAsync over _search; RenderSearch leaves out the form while it is
    /// still null.
    /// </summary>
    EditContext _editContext = default!;

    GlobalGuestSearchRequest _search = new();

    SearchResult<SimpleGuestProfile>? _searchResult;
    List<SimpleGuestProfile> _guestProfileSearchResults = new();

    /// <summary>
    /// Sent as the search pattern; it starts null, so a search triggered by navigation before any
    /// typing sends a null pattern.
    /// </summary>
    string? _searchString = null;

    int _take = 10;

    /// <summary>
    /// Captured from the rendered Pagination, so it stays null until the first result arrives;
    /// callers therefore use null-conditional calls.
    /// </summary>
    private Pagination _pagination = null!;
    /// <summary>
    /// Zero-based page index, set only from the one-based "page" query value in
    /// HandleLocationChanged.
    /// </summary>
    private int _currentPage = 0;

    /// <summary>
    /// Path of the page hosting the modal, recorded at initialisation so navigation to other pages
    /// is ignored.
    /// </summary>
    private string _pageAbsolutePath = string.Empty;

    bool _dismissWarning = false;

    /// <summary>
    /// Confirm stays disabled until a row has been clicked.
    /// </summary>
    private bool _isConfirmationDisabled { get { return _selectedGuestProfile is null; } }

    /// <summary>
    /// Each branch is wrapped in its own region, so RenderWarning and RenderSearch can restart
    /// their sequence numbers at 0 without clashing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal-container");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "action-modal__text--center");
        builder.AddAttribute(5, CssScope);
        builder.OpenComponent<Text>(6);
        builder.AddAttribute(7, "Typography", Typography.H4);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(title => title.AddContent(9, Title)));
        builder.CloseComponent();
        builder.CloseElement();

        if (!_dismissWarning)
        {
            builder.OpenRegion(10);
            RenderWarning(builder);
            builder.CloseRegion();
        }
        else
        {
            builder.OpenRegion(11);
            RenderSearch(builder);
            builder.CloseRegion();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Shows the title and the content each only when not blank. The Cancel/Continue buttons appear
    /// if either is present.
    /// </summary>
    private void RenderWarning(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column gap-1 py-4 action-modal__text--center");
        builder.AddAttribute(2, CssScope);

        if (!string.IsNullOrWhiteSpace(WarningTitle))
        {
            builder.OpenComponent<Text>(3);
            builder.AddAttribute(4, "Typography", Typography.Subtitle1);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(title => title.AddContent(6, WarningTitle)));
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(WarningContent))
        {
            builder.OpenComponent<Text>(7);
            builder.AddAttribute(8, "Typography", Typography.Caption);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(10, "span");
                content.AddAttribute(11, "class", "evberel-text--error");
                content.AddAttribute(12, CssScope);
                content.AddContent(13, WarningContent);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(WarningTitle) || !string.IsNullOrWhiteSpace(WarningContent))
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex justify-content-center gap-2 w-100 mt-4");
            builder.AddAttribute(16, CssScope);

            builder.OpenComponent<Button>(17);
            builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
            builder.AddAttribute(19, "Variant", Variant.Outlined);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(21, _localizer["Cancel"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<Button>(22);
            // DismissWarning only sets the flag; the re-render that follows the event callback
            // swaps this panel for the search view.
            builder.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DismissWarning));
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(content => content.AddContent(25, _localizer["Continue"].Value)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void RenderSearch(RenderTreeBuilder builder)
    {
        if (_editContext is not null)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", _editContext);
            // The EditContext argument is ignored; the field binds directly to _search.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => new RenderFragment(RenderSearchField)));
            builder.CloseComponent();
        }

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "mt-2 modal-container__table-container");
        builder.AddAttribute(5, CssScope);
        builder.OpenComponent<EvberelTable<SimpleGuestProfile>>(6);
        builder.AddAttribute(7, "Items", (IEnumerable<SimpleGuestProfile>)_guestProfileSearchResults);
        builder.AddAttribute(8, "RowClass", "table-row-sizing");
        // A row click stores the profile. The re-render after the callback runs GetRowClass again
        // to highlight it and enables Confirm.
        builder.AddAttribute(9, "OnRowClicked", EventCallback.Factory.Create<SimpleGuestProfile>(this, new Action<SimpleGuestProfile>(SelectGuestProfile)));
        builder.AddAttribute(10, "RowClassFunc", new Func<SimpleGuestProfile, string>(GetRowClass));
        builder.AddAttribute(11, "DesktopContent", new RenderFragment(RenderColumns));
        // Mobile rows render nothing; only the desktop columns show content.
        builder.AddAttribute(12, "MobileTemplate", (RenderFragment<SimpleGuestProfile>)(context => _ => { }));
        builder.CloseComponent();
        builder.CloseElement();

        // Pagination appears only after the first search has returned, since it needs PageSize and
        // TotalElements from the result.
        if (_searchResult is not null)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "p-2");
            builder.AddAttribute(15, CssScope);
            builder.OpenComponent<Pagination>(16);
            builder.AddAttribute(17, "DisplayTake", true);
            builder.AddAttribute(18, "Take", _take);
            builder.AddAttribute(19, "OnTakeChanged", EventCallback.Factory.Create<int>(this, new Func<int, Task>(OnTakeChanged)));
            builder.AddAttribute(20, "PageSize", _searchResult.PageSize);
            builder.AddAttribute(21, "TotalElements", _searchResult.TotalElements);
            builder.AddComponentReferenceCapture(22, component => _pagination = (Pagination)component);
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (_selectedGuestProfile is not null && IsLeadGuestPresent && RelationshipTypes?.Any() == true)
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "mt-2");
            builder.AddAttribute(25, CssScope);
            RenderText(builder, 26, _localizer["Relationship"].Value);

            builder.OpenElement(27, "select");
            builder.AddAttribute(28, "class", "form-select text text-body  text--no-margin modal-container__form-field");
            // Two-way binding: the value is formatted from the nullable id, and onchange parses
            // the chosen option back into _selectedRelationshipId.
            builder.AddAttribute(29, "value", BindConverter.FormatValue(_selectedRelationshipId));
            builder.AddAttribute(30, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _selectedRelationshipId = value, _selectedRelationshipId));
            builder.SetUpdatesAttributeName("value");
            builder.AddAttribute(31, CssScope);

            foreach (var relationshipType in RelationshipTypes)
            {
                builder.OpenElement(32, "option");
                // Each option's value is the relationship Id, which the binder converts back to
                // int?.
                builder.AddAttribute(33, "value", relationshipType.Id);
                builder.AddAttribute(34, "class", "text text-body  text--no-margin");
                builder.AddAttribute(35, CssScope);
                RenderText(builder, 36, relationshipType.Description);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<ModalActions>(37);
        builder.AddAttribute(38, "ChildContent", new RenderFragment(RenderModalActions));
        builder.CloseComponent();
    }

    private void RenderSearchField(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal-container__form-field");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<TextInput>(3);
        builder.AddAttribute(4, "HideValidationMessage", true);
        // Both OnKeyUpCallback and ValueChanged route to OnUpdateSearchString, which runs the
        // search.
        builder.AddAttribute(5, "DebounceTime", 500);
        builder.AddAttribute(6, "Icon", SearchIcon);
        builder.AddAttribute(7, "IconPosition", IconPosition.End);
        builder.AddAttribute(8, "OnKeyUpCallback", EventCallback.Factory.Create<string>(this, new Func<string, Task>(OnUpdateSearchString)));
        builder.AddAttribute(9, "Value", _search.GuestSearchString);
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, new Func<string, Task>(OnUpdateSearchString)));
        builder.AddAttribute(11, "Placeholder", _localizer["Last Name, First Name"].Value);
        // Both expressions point at _search.GuestSearchString so the input is tied to the field of
        // the EditContext's model.
        builder.AddAttribute(12, "ValueExpression", (Expression<Func<string>>)(() => _search.GuestSearchString));
        builder.AddAttribute(13, "ValidateFor", (Expression<Func<string>>)(() => _search.GuestSearchString));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        // Header keys double as localizer keys; each cell template receives the row profile and
        // renders one property as text.
        RenderColumn(builder, 0, "Name", line => cell => RenderText(cell, 0, line.FullName));
        RenderColumn(builder, 1, "Email", line => cell => RenderText(cell, 0, line.ContactEmail));
        RenderColumn(builder, 2, "DoB", line => cell =>
        {
            // A missing date renders "-"; the two branches use different sequence numbers so the
            // diff can tell them apart.
            if (line.DateOfBirth.HasValue)
            {
                RenderText(cell, 0, line.DateOfBirth.Value.ToShortDateString());
                return;
            }

            RenderText(cell, 1, "-");
        });
        RenderColumn(builder, 3, "Webcode", line => cell => RenderText(cell, 0, line.ActivePassCode));
        RenderColumn(builder, 4, "Phone", line => cell => RenderText(cell, 0, line.PhoneNumber));
    }

    /// <summary>
    /// Opening a region at the caller's sequence lets every column reuse inner sequence numbers 0
    /// to 2.
    /// </summary>
    private void RenderColumn(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment<SimpleGuestProfile> cellTemplate)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EvberelTableColumn<SimpleGuestProfile>>(0);
        builder.AddAttribute(1, "HeaderContent", (RenderFragment)(header => RenderText(header, 0, _localizer[headerKey].Value)));
        builder.AddAttribute(2, "CellTemplate", cellTemplate);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps content in a Text component with margins disabled, inside its own region so callers
    /// pick only the outer sequence number.
    /// </summary>
    private static void RenderText(RenderTreeBuilder builder, int sequence, object? content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Text>(0);
        builder.AddAttribute(1, "DisableMargin", true);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(3, content)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The Cancel and Confirm buttons; Confirm is disabled while no guest is selected.
    /// </summary>
    private void RenderModalActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-end gap-2 w-100 mt-2");
        builder.AddAttribute(2, CssScope);

        builder.OpenComponent<Button>(3);
        builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
        builder.AddAttribute(5, "Variant", Variant.Outlined);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, _localizer["Cancel"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<Button>(8);
        builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
        builder.AddAttribute(10, "Disabled", _isConfirmationDisabled);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, _localizer["Confirm"].Value)));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Rows are matched on CoreGuestId rather than by reference, so the highlight survives when the
    /// list is replaced by a new search result.
    /// </summary>
    private string GetRowClass(SimpleGuestProfile row)
    {
        return _selectedGuestProfile?.CoreGuestId == row.CoreGuestId
            ? "evberel-bg--primary evberel-text--primary-contrast"
            : "";
    }

    /// <summary>
    /// No search runs here, so the table is empty until the user types or a matching navigation
    /// occurs.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        var uri = new Uri(_navigationManager.Uri);
        _pageAbsolutePath = uri.AbsolutePath;

        // With nothing to warn about, the warning step is skipped and the search view renders
        // straight away.
        if (string.IsNullOrWhiteSpace(WarningTitle) && string.IsNullOrWhiteSpace(WarningContent))
        {
            _dismissWarning = true;
        }

        _editContext = new EditContext(_search);
        _navigationManager.LocationChanged += HandleLocationChanged;
        return base.OnInitializedAsync();
    }

    /// <summary>
    /// An async void event handler, because LocationChanged is a plain event. It rereads the page
    /// from the query and searches again. StateHasChanged is called explicitly because it runs
    /// outside Blazor's event-callback path.
    /// </summary>
    private async void HandleLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        var uri = new Uri(_navigationManager.Uri);
        // Navigation to any other path is ignored; the comparison ignores case.
        if (!string.Equals(uri.AbsolutePath, _pageAbsolutePath, StringComparison.InvariantCultureIgnoreCase))
        { return; }

        // The query "?page=3" gives _currentPage 2. Zero or a negative number clamps to 0, and a
        // missing or unparsable value leaves the current page unchanged.
        if (QueryHelpers.ParseQuery(new Uri(_navigationManager.Uri).Query).TryGetValue("page", out var val) && int.TryParse(val, out var page))
        {
            _currentPage = Math.Max(0, page - 1);
        }

        _searchResult = await SearchGuests();
        _guestProfileSearchResults = _searchResult.Content.ToList();

        StateHasChanged();
    }

    /// <summary>
    /// Stores the text both in the form model and in _searchString, and clears the selection, which
    /// disables Confirm again. It then searches and re-renders. It returns the stored text.
    /// </summary>
    private async Task<string> OnUpdateSearchString(string searchString)
    {
        _pagination?.ResetPagination();

        _search.GuestSearchString = searchString;

        _searchString = searchString;
        _selectedGuestProfile = null;

        _searchResult = await SearchGuests();

        _guestProfileSearchResults = _searchResult.Content.ToList();
        StateHasChanged();

        return _search.GuestSearchString;
    }

    /// <summary>
    /// The event callback re-renders after this completes, so no explicit StateHasChanged is
    /// needed.
    /// </summary>
    private async Task OnTakeChanged(int take)
    {
        _take = take;
        _pagination?.ResetPagination();

        _searchResult = await SearchGuests();
        _guestProfileSearchResults = _searchResult.Content.ToList();
    }

    private void SelectGuestProfile(SimpleGuestProfile profile)
    {
        _selectedGuestProfile = profile;
    }

    /// <summary>
    /// Builds the paging request from the shared fields, always sorted by "FullName DESC". With
    /// take 25 on page index 2, Skip is 50. A _take of 0 falls back to a take of 10 and gives Skip
    /// 0.
    /// </summary>
    private async Task<SearchResult<SimpleGuestProfile>> SearchGuests()
    {
        int take = _take != 0 ? _take : 10;

        var searchResult = await _guestServicesApi.SearchCoreGuests(
            new SearchReaderRequest
            {
                SearchPattern = _searchString,
                Take = take,
                Skip = _currentPage * _take,
                SortBy = "FullName DESC"
            });

        return searchResult;
    }
        
    /// <summary>
    /// Runs through an event callback, which re-renders the modal into the search view.
    /// </summary>
    private async Task DismissWarning()
    {
        _dismissWarning = true;
    }

    /// <summary>
    /// Confirm is disabled while no profile is selected, so this is reached only with a selection;
    /// the result is a tuple of profile and relationship id.
    /// </summary>
    async Task OnClose()
    {
        Instance.Close((_selectedGuestProfile!, _selectedRelationshipId));
    }

    /// <summary>
    /// Removes the handler so the NavigationManager stops calling into this component after the
    /// modal is gone.
    /// </summary>
    public void Dispose()
    {
        _navigationManager.LocationChanged -= HandleLocationChanged;
    }
}
