/*
 * Selectable card component whose checked state and selection are controlled by the parent. The
 * parent supplies IsSelected to report the checked state and receives choices through
 * OptionSelected. CSS class strings are built from the layout flags.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

public partial class RadioCard<TOption>
{
    [Parameter, EditorRequired]
    public EventCallback<TOption> OptionSelected { get; set; }
    
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public Func<TOption, bool> IsSelected { get; set; }

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public bool Dark { get; set; }

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public bool FlexRow { get; set; }

    [Parameter]
    public bool NoPadding { get; set; }

    /// <summary>
    /// Unset flags add empty entries, so extra spaces can appear; for example with Class "x" and
    /// only NoPadding set, the result is "x  radio-card--no-padding".
    /// </summary>
    private string _class => String.Join(' ', new List<string> {this.Class!, Dark ? "radio-card--dark" : "", NoPadding ? "radio-card--no-padding" : ""});

    private string _contentFlexClass => FlexRow ? "radio-card__content--row" : "radio-card__content--column";

    private string _titleClass => FlexRow ? "radio-card__title--center" : "";

    /// <summary>
    /// A new GUID per instance gives each card its own name, even when several share a page.
    /// </summary>
    internal string name = "RadioCard" + Guid.NewGuid().ToString();

    /// <summary>
    /// The caller cannot await this method, so it does not wait for the parent callback to finish.
    /// </summary>
    internal async void SelectOption(TOption option)
    {
        await OptionSelected.InvokeAsync(option);
    }

    internal bool IsItemSelected(TOption option)
    {
        // Without an IsSelected delegate, no option is reported as selected.
        return this.IsSelected?.Invoke(option) ?? false;
    }
}
