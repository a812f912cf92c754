using System;
using System.Globalization;
using System.Linq;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.Client.Extensions
{
    public static class StatisticsInfoExtensions
    {
        /// <summary>
        /// One point per day that has entries, in date order, summing the chosen value over every
        /// location of that day. Cumulative makes each point the running total so far, e.g. days
        /// of 300, 0 and 500 metres give 300, 300, 800.
        /// </summary>
        public static ChartInfo ToChartInfo(this StatisticsInfo statistics, Func<StatisticInfo, int> value, string color, bool cumulative, string label)
        {
            var chart = new ChartInfo { Color = color, Label = label };
            var total = 0;
            var days = statistics.Locations
                .SelectMany(l => l.Statistics)
                .GroupBy(s => s.DateTime.Date)
                .OrderBy(d => d.Key);
            foreach (var day in days)
            {
                var dayValue = day.Sum(value);
                total = cumulative ? total + dayValue : dayValue;
                chart.Labels.Add(day.Key.ToString("d MMM", CultureInfo.CurrentCulture));
                chart.Values.Add(total);
            }
            return chart;
        }
    }
}
