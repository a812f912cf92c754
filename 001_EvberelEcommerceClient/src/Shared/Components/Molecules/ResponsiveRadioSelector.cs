/*
 * Holds the parameters and helpers for a generic radio selector bound through Value and
 * ValueChanged. Its layout switches at a Bootstrap breakpoint, and its option labels are humanized
 * from each value.
 */
using System;
using System.Linq.Expressions;
using Evberel.Components.Client;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;

public partial class ResponsiveRadioSelector<TValue> : ComponentBase
{
    [Parameter]
    public TValue Value { get; set; }
    [Parameter]
    public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter]
    public string Label { get; set; }
    [Parameter]
    public string Breakpoint { get; set; } = "xl";
    [Parameter]
    public bool JustifyBetween { get; set; }
    [Parameter]
    public bool Wrap { get; set; }
    [Parameter]
    public bool FullWidth { get; set; }

    [Inject] private IStringLocalizer<ResponsiveRadioSelector<TValue>> _localizer { get; set; }

    /// <summary>
    /// The mobile layout is hidden from the breakpoint up. The desktop layout is shown only from
    /// the breakpoint up, so exactly one of them is visible.
    /// </summary>
    private string _mobileClass => $"d-{Breakpoint}-none w-100";
    private string _desktopClass => $"d-none d-{Breakpoint}-block";
    /// <summary>
    /// A new GUID per instance keeps radio groups from separate selectors on one page apart.
    /// </summary>
    private string _groupName = Guid.NewGuid().ToString();

    private string _justifyEVenly => JustifyBetween ? "justify-content-between w-100" : "";

    private async void HandleValueChanged(TValue item)
    {
        await ValueChanged.InvokeAsync(item);
    }

    /// <summary>
    /// Converts the value's text to title case, so an enum value NextDay is labelled "Next Day".
    /// </summary>
    private string GetValueLabel(TValue value)
    {
        return value.ToString().Humanize(LetterCasing.Title);
    }
}
