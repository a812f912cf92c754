/*
 * A signed-in user's account page that shows a ski leaderboard, filtered by season period and
 * resort, with a choice of sort order and of whose entries to list. On initialisation, the region
 * list is loaded first and then the leaderboard for every region not excluded. The whole fetch
 * runs under one activity monitor, which switches the page between a skeleton and the loaded view.
 * Later refetches, caused by a new sort, period or resort toggle, run under a second monitor that
 * only shows a loading bar above the table. The view selector only changes which of the two loaded
 * lists is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Extensions;
using Evberel.Ecommerce.Client.Pages.Account.Components;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.EvberelTable;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.ViewModel.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.SEOModule.Shared.Client;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Account;

/// <summary>
/// Page to show leaderboard statistics
/// </summary>
[SEOHint("LeaderboardStatistics")]
[Authorize]
[Layout(typeof(Shared.Layouts.AccountLayout))]
[Route("/account/statistics/leaderboard")]
public class LeaderboardStatistics : ComponentBase
{
    #region Injectors
    /// <inheritdoc cref="UserService" />
    [Inject]
    private UserService _userService { get; set; }

    /// <inheritdoc cref="IAccountStatisticApi" />
    [Inject]
    private IAccountStatisticApi _statisticsApi { get; set; }

    /// <inheritdoc cref="IStringLocalizer" />
    [Inject]
    private IStringLocalizer<LeaderboardStatistics> _localizer { get; set; }
    #endregion

    #region Properties
    /// <summary>
    /// Null until the first successful load, so the table falls back to an empty list.
    /// </summary>
    private LeaderboardInfo _globalLeaderboard => _leaderboardInfo?.GlobalLeaderboard;
    private LeaderboardInfo _associateLeaderboard => _leaderboardInfo?.AssociateLeaderboard;
    /// <summary>
    /// Defaults to false while nothing is loaded, which makes RenderLeaderboard show the share
    /// prompt rather than the table.
    /// </summary>
    private bool _authorizedToViewLeaderboard => _leaderboardInfo?.AuthorizedToViewLeaderboard ?? false;
    #endregion

    #region Members
    /// <summary>
    /// Replaced wholesale by each fetch and by ShareSettings; the three properties above read from
    /// it.
    /// </summary>
    private LeaderboardGroupInfo _leaderboardInfo;

    //Parameters
    private LeaderboardView _selectedView;
    private LeaderboardSort _selectedSort;
    /// <summary>
    /// Starts on the current season; sort and view start at their enum defaults.
    /// </summary>
    private StatisticsPeriod _selectedPeriod = StatisticsPeriod.CurrentSeason;

    /// <summary>
    /// Guards the initial load and the share action; while busy the whole leaderboard area is
    /// replaced by the skeleton.
    /// </summary>
    private ActivityMonitor _activityMonitor = new();
    /// <summary>
    /// Guards refetches only, so the filters stay visible and only a loading bar appears.
    /// </summary>
    private ActivityMonitor _sortingMonitor = new();

    /// <summary>
    /// Region id mapped to its display name and checkbox colour, filled once by GetLocations.
    /// </summary>
    private Dictionary<int, (string, string)> _locationFilters = new();
    /// <summary>
    /// Ids the user has unticked; every other region in _locationFilters is sent to the API.
    /// </summary>
    private List<int> _locationsToExclude = new();
    #endregion


    /// <inheritdoc/>
    protected override async Task OnInitializedAsync()
    {        
        // Awaited here so the first render after initialisation already sees the loaded state.
        await _activityMonitor.RunTask(InitialisePage());

        await base.OnInitializedAsync();
    }

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SEORenderer>(0);
        builder.AddAttribute(1, "Scope", "LeaderboardStatistics");
        builder.CloseComponent();

        builder.OpenComponent<EvberelTitle>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(title => title.AddContent(0, _localizer["Statistics - Leaderboard"].Value)));
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "bg-white panel p-4");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "container");

        builder.OpenElement(8, "h2");
        builder.AddContent(9, _localizer["Leaderboard Statistics"].Value);
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "my-4");
        builder.OpenComponent<StatisticsCustomInformation>(12);
        builder.CloseComponent();
        builder.CloseElement();

        // Chooses between RenderSkeleton and RenderLeaderboard from the state of _activityMonitor.
        builder.OpenComponent<ActivityStatusView>(13);
        builder.AddAttribute(14, "Monitor", _activityMonitor);
        builder.AddAttribute(15, "Loaded", (RenderFragment)RenderLeaderboard);
        builder.AddAttribute(16, "Loading", (RenderFragment)RenderSkeleton);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderLeaderboard(RenderTreeBuilder builder)
    {
        // Without authorisation, only the share prompt is rendered and none of the filters or
        // table.
        if (!_authorizedToViewLeaderboard)
        {
            RenderShareRequest(builder);
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column gap-3 mb-3");

        builder.OpenElement(2, "div");
        builder.OpenComponent<ResponsiveRadioSelector<StatisticsPeriod>>(3);
        builder.AddAttribute(4, "Value", _selectedPeriod);
        // A new period is handled by SelectView, which returns a Task, so the component re-renders
        // on its own once the refetch finishes.
        builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<StatisticsPeriod>(this, SelectView));
        builder.AddAttribute(6, "FullWidth", true);
        builder.AddAttribute(7, "Label", _localizer["Select Period"].Value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-md-row flex-column justify-content-between");
        builder.OpenComponent<ResponsiveRadioSelector<LeaderboardSort>>(10);
        builder.AddAttribute(11, "Value", _selectedSort);
        builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<LeaderboardSort>(this, HandleSortBy));
        builder.AddAttribute(13, "Label", _localizer["Sort by"].Value);
        builder.CloseComponent();
        builder.OpenComponent<ResponsiveRadioSelector<LeaderboardView>>(14);
        builder.AddAttribute(15, "Label", _localizer["View for"].Value);
        builder.AddAttribute(16, "Value", _selectedView);
        // Changing the view needs no fetch, because both the global and the associate lists arrive
        // in the same response.
        builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<LeaderboardView>(this, view => _selectedView = view));
        builder.CloseComponent();
        builder.CloseElement();

        // The resort row is left out when no regions were returned.
        if (_locationFilters.Any())
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "d-flex flex-column flex-xl-row gap-2");
            RenderText(builder, 20, _localizer["Resort"].Value, "text-uppercase");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "d-flex flex-row flex-wrap gap-2");
            foreach (var locationFilter in _locationFilters)
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "mx-2");
                builder.OpenComponent<StatisticsLocationFilter>(25);
                // A checkbox is ticked when its region is not excluded.
                builder.AddAttribute(26, "Value", !_locationsToExclude.Contains(locationFilter.Key));
                // The new bool is ignored; ToggleDataset flips membership in the exclusion list
                // instead, so the checkbox and that list stay in step.
                builder.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<bool>(this, () => ToggleDataset(locationFilter.Key)));
                builder.AddAttribute(28, "Name", locationFilter.Value.Item1);
                builder.AddAttribute(29, "CheckboxColor", locationFilter.Value.Item2);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenComponent<ActivityStatusView>(30);
        builder.AddAttribute(31, "Monitor", _sortingMonitor);
        builder.AddAttribute(32, "Loading", (RenderFragment)(loading =>
        {
            loading.OpenComponent<LoadingBar>(0);
            loading.AddAttribute(1, "Loading", _sortingMonitor.IsLoading);
            loading.AddAttribute(2, "Delay", 10);
            loading.CloseComponent();
        }));
        // A spacer stands in for the bar once loading ends, presumably so the table does not shift
        // when the bar appears.
        builder.AddAttribute(33, "Loaded", (RenderFragment)(loaded => loaded.AddMarkupContent(0, "<div class=\"loading-bar-spacer\"></div>")));
        builder.CloseComponent();

        var items = GetItemsToRender();

        // Covers an empty list, an unknown view, data not yet loaded, and the case where every
        // region is excluded.
        if (!items.Any())
        {
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "d-flex justify-content-center p-4");
            builder.AddContent(36, _localizer["No leaderboard data found."].Value);
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<EvberelTable<LeaderboardItemInfo>>(37);
        builder.AddAttribute(38, "Items", items);
        // Highlights the signed-in guest's own row.
        builder.AddAttribute(39, "RowClassFunc", (Func<LeaderboardItemInfo, string>)(i => i.IsCurrentGuest ? "evberel-bg--primary-50" : ""));
        // The table gets both layouts: columns for desktop and one card per item for mobile.
        builder.AddAttribute(41, "DesktopContent", (RenderFragment)RenderColumns);
        builder.AddAttribute(42, "MobileTemplate", (RenderFragment<LeaderboardItemInfo>)RenderCard);
        builder.CloseComponent();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        // Each column passes a raw member expression for "For" and a separate formatter for
        // display; numbers are shown with thousands separators and right-aligned.
        RenderColumn(builder, 0, i => i.Rank, _localizer["Rank"].Value, i => i.Rank, false);
        RenderColumn(builder, 1, i => i.GuestName, _localizer["Guest"].Value, i => i.GuestName, false);
        RenderColumn(builder, 2, i => i.Days, _localizer["Days"].Value, i => IntExtensions.FormatWithCommas(i.Days), true);
        RenderColumn(builder, 3, i => i.Vertical, _localizer["Vertical Meters"].Value, i => _localizer["{0}", IntExtensions.FormatWithCommas(i.Vertical)].Value, true);
        RenderColumn(builder, 4, i => i.NumberOfRuns, _localizer["Runs"].Value, i => IntExtensions.FormatWithCommas(i.NumberOfRuns), true);
    }

    /// <summary>
    /// Wraps each column in its own region, so the inner sequence numbers can restart at 0 while
    /// the caller tells columns apart by the outer sequence.
    /// </summary>
    private static void RenderColumn(RenderTreeBuilder builder, int sequence, Expression<Func<LeaderboardItemInfo, object>> column, string header, Func<LeaderboardItemInfo, object> cellValue, bool alignEnd)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EvberelTableColumn<LeaderboardItemInfo>>(0);
        builder.AddAttribute(1, "For", column);
        // Header and cells get the same alignment class, so numeric headers line up over their
        // values.
        if (alignEnd)
        {
            builder.AddAttribute(2, "HeaderClass", "text-end");
            builder.AddAttribute(3, "CellClass", "text-end");
        }
        builder.AddAttribute(4, "HeaderContent", (RenderFragment)(headerBuilder => RenderText(headerBuilder, 0, header)));
        // A template per row: the outer lambda takes the item and returns the fragment that
        // renders its formatted value.
        builder.AddAttribute(5, "CellTemplate", (RenderFragment<LeaderboardItemInfo>)(item => cellBuilder => RenderText(cellBuilder, 0, cellValue(item))));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Mobile card with the name and a rank badge on top, then days, vertical and runs side by
    /// side.
    /// </summary>
    private RenderFragment RenderCard(LeaderboardItemInfo item) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-2");
        builder.OpenElement(2, "h5");
        builder.AddAttribute(3, "class", "card-title mb-0");
        builder.AddContent(4, item.GuestName);
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "badge py-2 px-3 bg-light evberel-text--primary");
        builder.AddContent(7, item.Rank);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "card-text d-flex justify-content-between");
        RenderCardValue(builder, 10, _localizer["Days"].Value, item.Days);
        // Passed through a localised "{0}m" pattern, unlike the desktop column, which uses "{0}".
        RenderCardValue(builder, 11, _localizer["Vertical"].Value, _localizer["{0}m", IntExtensions.FormatWithCommas(item.Vertical)].Value);
        RenderCardValue(builder, 12, _localizer["Runs"].Value, IntExtensions.FormatWithCommas(item.NumberOfRuns));
        builder.CloseElement();
    };

    /// <summary>
    /// Regions make this reusable at several sequence positions in one card.
    /// </summary>
    private static void RenderCardValue(RenderTreeBuilder builder, int sequence, string label, object value)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mb-2 text-center");
        RenderText(builder, 2, label);
        RenderText(builder, 3, value);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The Class attribute is added only when a class is given, so the Text component otherwise
    /// keeps its own default.
    /// </summary>
    private static void RenderText(RenderTreeBuilder builder, int sequence, object content, string cssClass = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Text>(0);
        builder.AddAttribute(1, "DisableMargin", true);
        if (cssClass != null)
            builder.AddAttribute(2, "Class", cssClass);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, content)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The button runs HandleShareSettings, which replaces the leaderboard data with what
    /// ShareStatistics returns.
    /// </summary>
    private void RenderShareRequest(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column justify-content-center my-4");
        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "text-center");
        builder.AddContent(4, _localizer["To view the public leaderboard, you must share your statistics with other users."].Value);
        builder.CloseElement();
        builder.OpenComponent<Button>(5);
        builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleShareSettings));
        builder.AddAttribute(7, "CssClass", "mx-auto p-2");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(button => button.AddContent(0, _localizer["Share settings and view leaderboard"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private static void RenderSkeleton(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "my-4 leaderboard-statistics__skeleton");
        builder.OpenComponent<Skeleton>(2);
        builder.AddAttribute(3, "Width", "100%");
        builder.AddAttribute(4, "Height", "100%");
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Regions must load first, because GetLeaderboardData builds its request from
    /// _locationFilters.
    /// </summary>
    private async Task InitialisePage()
    {
        await GetLocations();

        await GetLeaderboardData();
    }
    
    private async Task GetLeaderboardData()
    {
        // Every loaded region id minus the excluded ones; for example, regions {1, 2, 3} with 2
        // excluded gives [1, 3].
        var locationsIds = _locationFilters?.Select(l  => l.Key).Where(l => !_locationsToExclude.Contains(l)).ToList();

        // With nothing to ask for, for example when every region is unticked or no regions loaded,
        // an empty leaderboard is set locally with no API call.
        if (locationsIds == null || locationsIds.Any() == false)
        {
            // Keeps the current authorisation flag, so unticking every resort shows "no data"
            // rather than the share prompt.
            _leaderboardInfo = new LeaderboardGroupInfo
            {
                AuthorizedToViewLeaderboard = _authorizedToViewLeaderboard,
                AssociateLeaderboard = new LeaderboardInfo { },
                GlobalLeaderboard = new LeaderboardInfo { },
                Locations = new()

            };

            return;
        }     
        
        var response = await _statisticsApi.GetLeaderboard(new LeaderboardRequest()
        {
            SortBy = _selectedSort,
            Period = _selectedPeriod,
            LocationIds = locationsIds
        });

        // On failure, _leaderboardInfo keeps its previous value and the last results stay on
        // screen.
        if (response.Success)
            _leaderboardInfo = response.Result;
    }

    private async Task GetLocations()
    {
        var locationsResult = await _statisticsApi.GetRegions();

        // A null response or result gives an empty filter set; ToDictionary throws if two regions
        // share an Id.
        _locationFilters = locationsResult?.Result?.ToDictionary(l => l.Id, l => (l.Name, l.Color)) ?? new();
    }

    /// <summary>
    /// Toggling the same id twice returns the exclusion list to where it started.
    /// </summary>
    private async Task ToggleDataset(int locationId)
    {
        if (_locationsToExclude.Contains(locationId))
            _locationsToExclude.Remove(locationId);
        else
            _locationsToExclude.Add(locationId);

        await _sortingMonitor.RunTask(GetLeaderboardData());
        // Forces a render once the refetch has finished and the new data is in place.
        StateHasChanged();
    }

    /// <summary>
    /// async void to fit the mouse-click callback, so the callback cannot await it; the explicit
    /// StateHasChanged shows the result after the task completes.
    /// </summary>
    private async void HandleShareSettings()
    {
        await _activityMonitor.RunTask(ShareSettings());
        StateHasChanged();
    }

    private async Task ShareSettings()
    {
        // Its result replaces all leaderboard data, including the authorisation flag that decides
        // whether the table appears.
        _leaderboardInfo = await _userService.ShareStatistics();
    }

    /// <summary>
    /// async void for the same reason as HandleShareSettings, hence the manual re-render at the
    /// end.
    /// </summary>
    private async void HandleSortBy(LeaderboardSort sort)
    {
        // Picking the sort that is already active sends no request.
        if (sort == _selectedSort)
            return;

        // Set before fetching, because GetLeaderboardData reads _selectedSort into the request.
        _selectedSort = sort;
        await _sortingMonitor.RunTask(GetLeaderboardData());
        StateHasChanged();
    }

    private List<LeaderboardItemInfo> GetItemsToRender()
    {
        // Both lists are re-sorted by rank on the client, whatever order the API returned.
        if (_selectedView == LeaderboardView.AllPassholders)
            return _globalLeaderboard?.Items?.OrderBy(r => r.Rank).ToList() ?? new();

        if (_selectedView == LeaderboardView.FriendsAndFamily)
            return _associateLeaderboard?.Items?.OrderBy(r => r.Rank).ToList() ?? new();

        // Any view other than the two handled above yields an empty list.
        return new();
    }

    private async Task SelectView(StatisticsPeriod period)
    {
        // Stored before fetching, because GetLeaderboardData reads _selectedPeriod into the
        // request.
        _selectedPeriod = period;
        await _sortingMonitor.RunTask(GetLeaderboardData());
    }
}
