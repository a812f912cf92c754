/*
 * Razor page code-behind that shows a signed-in user's statistics for a chosen period, filtered by
 * location, and draws them as a chart through JavaScript. Initialisation loads the location
 * filters, takes the chart colour from bootstrap settings, then fetches current-season statistics.
 * Each fetch stores the filtered result and sets _chartsPending, so the chart is drawn in
 * OnAfterRenderAsync once the markup exists. Switching the view redraws straight from the stored
 * data. Each load runs through the activity monitor, and the summary totals are recomputed from
 * the filtered statistics on every read.
 */
using System.Text.Json;
using Evberel.Ecommerce.Client.Extensions;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Humanizer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Account;

[Route("/account/statistics")]
[Route("/account/statistics/personal")]
[Layout(typeof(Evberel.Ecommerce.Client.Shared.Layouts.AccountLayout))]
[SEOHint("PersonalStatistics")]
[Authorize]
public partial class PersonalStatistics
{
    [Inject] BootstrapService _bootstrapService { get; set; } = null!;
    [Inject] IAccountStatisticApi _statisticsApi { get; set; } = null!;
    [Inject] IStringLocalizer<PersonalStatistics> _localizer { get; set; } = null!;
    [Inject] IJSRuntime _jsRuntime { get; set; } = null!;
    /// <summary>
    /// Starting period only; GetStatisticsForPeriod overwrites it on every fetch.
    /// </summary>
    StatisticsPeriod _selectedPeriod = StatisticsPeriod.CurrentSeason;
    StatisticsView _selectedView = StatisticsView.Meters;
    /// <summary>
    /// Location ids hidden from the statistics, toggled by ToggleDataset and applied again after
    /// each fetch.
    /// </summary>
    List<int> _locationsToExclude = new();
    // LocationId, Label, Color
    Dictionary<int, (string, string)> _locationFilters = new();
    
    string _graphPrimaryColor = string.Empty;
    const string _chartId = "personalStatisticsChart";
    StatisticsInfo? _statisticsForPeriod;
    ActivityMonitor _activityMonitor = new();
    /// <summary>
    /// Set after new statistics arrive so the chart is drawn only after the next render has
    /// produced the chart element.
    /// </summary>
    bool _chartsPending;
    
    bool _hasStatistics => _statisticsForPeriod != null && _statisticsForPeriod.Locations.Any(l => l.Statistics.Any());
    int _verticalForView => _statisticsForPeriod == null ? 0 : _statisticsForPeriod.Locations.SelectMany(l => l.Statistics.Select(s => s.Vertical)).Sum();
    int _runsForView => _statisticsForPeriod == null ? 0 : _statisticsForPeriod.Locations.SelectMany(l => l.Statistics.Select(s => s.NumberOfRuns)).Sum();
    /// <summary>
    /// Counts distinct calendar dates with any runs or vertical across all locations; two locations
    /// active on the same date count as one day.
    /// </summary>
    int _daysForView => _statisticsForPeriod == null ? 0 : _statisticsForPeriod.Locations.SelectMany(l => l.Statistics.Where(s => s.NumberOfRuns > 0 || s.Vertical > 0).Select(s => s.DateTime.Date)).Distinct().Count();

    protected override async Task OnInitializedAsync()
    {
        await _activityMonitor.RunTask(InitialisePage());
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_chartsPending)
        {
            // Cleared before awaiting, so a render that happens during the draw does not draw
            // again.
            _chartsPending = false;
            await RenderCharts();
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task InitialisePage()
    {
        await GetLocations();
        var bi = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        // Falls back to a fixed colour when bootstrap info or its settings are missing.
        _graphPrimaryColor = bi?.Settings?.DefaultGraphColor ?? "#24B5E9";
        await GetStatisticsForPeriod(StatisticsPeriod.CurrentSeason);
    }

    private async Task GetLocations()
    {
        var locs = await _statisticsApi.GetRegions();
        // A missing result leaves an empty filter set; ToDictionary throws if two regions share an
        // id.
        _locationFilters = locs?.Result?.ToDictionary(l => l.Id, l => (l.Name, l.Color)) ?? new Dictionary<int, (string, string)>();
    }
    
    private async void SelectView(StatisticsView view)
    {
        if (_selectedView == view)
        {
            return;
        }
        _selectedView = view;
        // A view change needs no new data, only a redraw from the stored statistics.
        await _activityMonitor.RunTask(RenderCharts());
        StateHasChanged();
    }
    
    private async void SelectPeriod(StatisticsPeriod period)
    {
        if (_selectedPeriod == period)
        {
            return;
        }

        // The new period is not assigned here because GetStatisticsForPeriod sets _selectedPeriod
        // itself.
        await _activityMonitor.RunTask(GetStatisticsForPeriod(period));
        StateHasChanged();
    }

    private async Task ToggleDataset(int locationId)
    {
        if (_locationsToExclude.Contains(locationId))
        {
            _locationsToExclude.Remove(locationId);
        }
        else
        {
            _locationsToExclude.Add(locationId);
        }
        // Refetches rather than filtering the stored data, because locations excluded earlier have
        // already been dropped and could not be restored otherwise.
        await _activityMonitor.RunTask(GetStatisticsForPeriod(_selectedPeriod));
        StateHasChanged();
    }
    
    private async Task GetStatisticsForPeriod(StatisticsPeriod period)
    {
        _selectedPeriod = period;
        var result = await _statisticsApi.GetStatistics(new StatisticsRequest { Period = _selectedPeriod });
        if (result.Success)
        {
            _statisticsForPeriod = result.Result;
        }
        else
        {
            // On failure an empty StatisticsInfo is used, so the page shows no statistics instead
            // of stale ones.
            _statisticsForPeriod = new StatisticsInfo();
        }
        // filter the stats for selected locations
        _statisticsForPeriod = new StatisticsInfo
        {
            Locations = _statisticsForPeriod?.Locations?.Where(l => !_locationsToExclude.Contains(l.Id)).ToList() ?? new()
        };
        _chartsPending = true;
    }
    
    private async Task RenderCharts()
    {
        // Draws only when the JS runtime is in-process and at least one location has statistic
        // rows.
        if (_jsRuntime is IJSInProcessRuntime && _hasStatistics)
        {
            var chartInfo = new ChartInfo();
            // A view other than Meters or Runs sends an empty ChartInfo.
            if (_selectedView == StatisticsView.Meters)
            {
                chartInfo = _statisticsForPeriod.ToChartInfo(i => i.Vertical, _graphPrimaryColor, true, "Meters");
            }
            else if (_selectedView == StatisticsView.Runs)
            {
                chartInfo = _statisticsForPeriod.ToChartInfo(i => i.NumberOfRuns, _graphPrimaryColor, true, "Runs");
            }
            // The chart settings are passed to the JavaScript function as a JSON string, together
            // with the chart element id.
            await _jsRuntime.InvokeVoidAsync("createEvberelChart", _chartId, JsonSerializer.Serialize(chartInfo));
        }
    }
}
