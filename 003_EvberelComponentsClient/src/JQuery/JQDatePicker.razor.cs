using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Evberel.Components.Shared.JQuery;

/// <summary>
/// A date field showing the date in Culture's short date pattern. When jQuery UI is on the page,
/// its datepicker opens on the field, set to the same pattern, the culture's month and day names
/// and MinDate..MaxDate; otherwise the date is typed. Typed text that is not a date in that culture,
/// or lies outside the range, is discarded and the last date shown again.
/// </summary>
public partial class JQDatePicker : ComponentBase, IAsyncDisposable
{
    private const string ModulePath = "/_content/Evberel.Components.Client/JQuery/JQDatePicker.razor.js";

    [Inject]
    private IJSRuntime _jsRuntime { get; set; } = null!;

    [Parameter]
    public string? Id { get; set; }

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public DateTime? Value { get; set; }

    [Parameter]
    public EventCallback<DateTime?> ValueChanged { get; set; }

    [Parameter]
    public DateTime? MinDate { get; set; }

    [Parameter]
    public DateTime? MaxDate { get; set; }

    /// <summary>
    /// Culture for the date pattern and the names in the picker; the current culture when not set.
    /// </summary>
    [Parameter]
    public CultureInfo? Culture { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Shows the date without letting it be typed or picked.
    /// </summary>
    [Parameter]
    public bool Readonly { get; set; }

    private ElementReference _input;
    private IJSObjectReference? _jsModule;
    private DotNetObjectReference<JQDatePicker>? _dotNetReference;
    private string? _appliedOptions;
    // Changed to rebuild the field when rejected text must be replaced by the unchanged date.
    private int _inputVersion;

    private CultureInfo _culture => Culture ?? CultureInfo.CurrentCulture;
    private string _pattern => _culture.DateTimeFormat.ShortDatePattern;
    private string? _text => Value?.ToString(_pattern, _culture);
    private string _placeholder => _pattern.Replace("/", _culture.DateTimeFormat.DateSeparator).ToLowerInvariant();

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _dotNetReference = DotNetObjectReference.Create(this);
            _jsModule = await _jsRuntime.InvokeAsync<IJSObjectReference>("import", ModulePath);
        }

        if (_jsModule == null)
            return;

        // The field is rebuilt when _inputVersion changes, so the picker is attached again then.
        var options = BuildOptions();
        var optionsKey = $"{_inputVersion}|{System.Text.Json.JsonSerializer.Serialize(options)}";
        if (optionsKey != _appliedOptions)
        {
            _appliedOptions = optionsKey;
            await _jsModule.InvokeVoidAsync("attachDatePicker", _input, _dotNetReference, options);
        }
    }

    /// <summary>
    /// Called by the picker with the chosen date as yyyy-MM-dd.
    /// </summary>
    [JSInvokable]
    public async Task DateSelected(string isoDate)
    {
        if (DateTime.TryParseExact(isoDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
        {
            await SetValue(date);
        }
        StateHasChanged();
    }

    private async Task HandleChange(ChangeEventArgs e)
    {
        var text = e.Value?.ToString();
        if (string.IsNullOrWhiteSpace(text))
        {
            await SetValue(null);
            return;
        }

        if (DateTime.TryParseExact(text.Trim(), _pattern, _culture, DateTimeStyles.AllowWhiteSpaces, out var date)
            || DateTime.TryParse(text, _culture, DateTimeStyles.AllowWhiteSpaces, out date))
        {
            date = date.Date;
            if ((!MinDate.HasValue || date >= MinDate.Value.Date) && (!MaxDate.HasValue || date <= MaxDate.Value.Date))
            {
                await SetValue(date);
                return;
            }
        }

        _inputVersion++;
    }

    private async Task SetValue(DateTime? value)
    {
        if (value == Value)
            return;

        Value = value;
        await ValueChanged.InvokeAsync(value);
    }

    private object BuildOptions()
    {
        var format = _culture.DateTimeFormat;
        return new
        {
            dateFormat = ToJQueryDateFormat(format.ShortDatePattern, format.DateSeparator),
            minDate = MinDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            maxDate = MaxDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            firstDay = (int)format.FirstDayOfWeek,
            // MonthNames has a thirteenth, empty entry for thirteen-month calendars.
            monthNames = format.MonthNames.Take(12).ToArray(),
            monthNamesShort = format.AbbreviatedMonthNames.Take(12).ToArray(),
            dayNames = format.DayNames,
            dayNamesShort = format.AbbreviatedDayNames,
            dayNamesMin = format.ShortestDayNames,
            locked = Disabled || Readonly
        };
    }

    /// <summary>
    /// Turns a .NET date pattern into jQuery UI's notation, e.g. "dd/MM/yyyy" into "dd/mm/yy" and
    /// "d MMMM yyyy" into "d MM yy". '/' is the culture's date separator; other text is quoted.
    /// </summary>
    private static string ToJQueryDateFormat(string pattern, string dateSeparator)
    {
        var result = new StringBuilder();
        var i = 0;
        while (i < pattern.Length)
        {
            var c = pattern[i];
            var run = 1;
            while (i + run < pattern.Length && pattern[i + run] == c)
                run++;

            switch (c)
            {
                case 'd':
                    result.Append(run switch { 1 => "d", 2 => "dd", 3 => "D", _ => "DD" });
                    break;
                case 'M':
                    result.Append(run switch { 1 => "m", 2 => "mm", 3 => "M", _ => "MM" });
                    break;
                case 'y':
                    result.Append(run <= 2 ? "y" : "yy");
                    break;
                case '/':
                    AppendLiteral(result, string.Concat(Enumerable.Repeat(dateSeparator, run)));
                    break;
                case '\'':
                case '"':
                    // A quoted literal runs to the matching quote.
                    var end = pattern.IndexOf(c, i + 1);
                    if (end < 0)
                        end = pattern.Length;
                    AppendLiteral(result, pattern.Substring(i + 1, Math.Max(0, end - i - 1)));
                    i = end + 1;
                    continue;
                case '\\':
                    if (i + 1 < pattern.Length)
                        AppendLiteral(result, pattern[i + 1].ToString());
                    i += 2;
                    continue;
                default:
                    AppendLiteral(result, new string(c, run));
                    break;
            }
            i += run;
        }
        return result.ToString();
    }

    private static void AppendLiteral(StringBuilder result, string text)
    {
        if (text.Length == 0)
            return;

        // Letters mean something to jQuery UI, so they go in quotes; a quote is doubled.
        if (text.Any(char.IsLetter) || text.Contains('\''))
            result.Append('\'').Append(text.Replace("'", "''")).Append('\'');
        else
            result.Append(text);
    }

    public async ValueTask DisposeAsync()
    {
        if (_jsModule != null)
        {
            try
            {
                await _jsModule.InvokeVoidAsync("detachDatePicker", _input);
                await _jsModule.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
                // The page is already gone, and the picker with it.
            }
        }
        _dotNetReference?.Dispose();
    }
}
