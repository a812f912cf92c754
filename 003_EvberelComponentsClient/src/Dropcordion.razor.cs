/*
 * Renders a multi-select accordion: a header button that shows the chosen options as removable
 * chips, or a placeholder when none are chosen, and an animated panel that lists every option with
 * a checkbox. The component keeps no selection of its own. It asks the parent's IsOptionSelected
 * about each option and reports toggles through OnOptionSelected and OnOptionRemoved, so the
 * parent must update its state and re-render before a change shows. Clicking the header calls
 * ToggleExpanded, which first tells the imported JavaScript module to mark the header selected or
 * deselected and then flips the expanded flag that drives the icon classes and the expander.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Shared;

namespace Evberel.Components.Client
{
    /// <summary>
    /// Generic over the option value type. Options are (Label, Value) tuples, so for Contains and
    /// IndexOf two options are equal only when both label and value are equal by the default
    /// comparer.
    /// </summary>
    public class Dropcordion<TValue> : ComponentBase, IAsyncDisposable
    {
        [Inject] IStringLocalizer<Dropcordion<TValue>> _localizer { get; set; }
        [Inject] IJSRuntime _jsRuntime { get; set; }
        [Inject] IEvberelModalService _modalService { get; set; }

        [Parameter] [EditorRequired] public List<(string Label, TValue Value)> Options { get; set; } = new();

        // while the order is arbitrary, it will always match the original order found in `Options`
        private IEnumerable<(string Label, TValue Value)> _selectedOptions => Options?.Where(x => IsOptionSelected(x));
        /// <summary>
        /// Called on each enumeration of _selectedOptions, which happens several times per render
        /// (Any, the chip loop, one Contains per option) and again on each click, so it should be
        /// cheap and free of side effects.
        /// </summary>
        [Parameter] [EditorRequired] public System.Func<(string Label, TValue Value), bool> IsOptionSelected { get; set; }
        [Parameter] public RenderFragment<(string Label, TValue Value)> OptionExtraTemplate { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] [EditorRequired] public EventCallback<(string Label, TValue Value)> OnOptionSelected { get; set; }
        [Parameter] [EditorRequired] public EventCallback<(string Label, TValue Value)> OnOptionRemoved { get; set; }

        /// <summary>
        /// Captures the wrapper div inside the root element; this reference is what the JavaScript
        /// setSelected and setDeselected calls receive.
        /// </summary>
        private ElementReference _dropcordion;
        private string _rotateClass => _expanded ? "dropcordion__header__icon--rotate" : "";
        private string _iconClass => _expanded ? "dropcordion__header__icon--active" : "";
        /// <summary>
        /// Starts false, so the panel is closed on first render; only ToggleExpanded changes it.
        /// </summary>
        private bool _expanded = false;

        /// <summary>
        /// Set only when the runtime is in-process. It stays null otherwise and is released in
        /// DisposeAsync.
        /// </summary>
        IJSInProcessObjectReference _handler;

        /// <summary>
        /// Sequence numbers are fixed per source position, and rows built in a loop reuse the same
        /// ones, so Blazor's diff can match elements across renders; keep them constant when
        /// editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "dropcordion");
            builder.AddAttribute(2, "b-3xndc2xf3b");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "b-3xndc2xf3b");
            builder.AddElementReferenceCapture(5, value => _dropcordion = value);
            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "class", "dropcordion__header");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleExpanded));
            builder.AddAttribute(9, "b-3xndc2xf3b");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "w-100 h-100 d-flex justify-content-start align-content-center flex-wrap gap-2");
            builder.AddAttribute(12, "b-3xndc2xf3b");
            // With nothing selected, the header shows the placeholder text instead of chips.
            if (_selectedOptions.Any())
            {
                foreach (var selectedOption in _selectedOptions)
                {
                    builder.OpenElement(13, "div");
                    // Stops a chip click from bubbling to the header button, so removing a chip
                    // does not also toggle the panel.
                    builder.AddEventStopPropagationAttribute(14, "onclick", true);
                    builder.AddAttribute(15, "b-3xndc2xf3b");
                    builder.OpenComponent<Chip>(16);
                    builder.AddAttribute(17, "Content", selectedOption.Label);
                    // Clicking a chip always reports a removal, whether the panel is open or
                    // closed.
                    builder.AddAttribute(18, "OnChipClicked", EventCallback.Factory.Create(this, () => HandleOptionRemoved(selectedOption)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            else
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "b-3xndc2xf3b");
                builder.OpenComponent<Text>(21);
                builder.AddAttribute(22, "Typography", Typography.Label3);
                builder.AddAttribute(23, "DisableMargin", true);
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(25, Placeholder)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n            ");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "dropcordion__header__icon " + _iconClass);
            builder.AddAttribute(29, "b-3xndc2xf3b");
            builder.OpenElement(30, "svg");
            builder.AddAttribute(31, "width", "12");
            builder.AddAttribute(32, "height", "7");
            builder.AddAttribute(33, "fill", "none");
            builder.AddAttribute(34, "xmlns", "http://www.w3.org/2000/svg");
            builder.AddAttribute(35, "class", _rotateClass);
            builder.AddAttribute(36, "b-3xndc2xf3b");
            builder.AddMarkupContent(37, "<path d=\"m1 1 5 5 5-5\" stroke=\"currentColor\" stroke-width=\"1.4\" stroke-linecap=\"round\" stroke-linejoin=\"round\" b-3xndc2xf3b></path>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(38, "\r\n        ");
            builder.OpenComponent<AnimatedExpander>(39);
            builder.AddAttribute(40, "Open", _expanded);
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(expanderBuilder =>
            {
                // The panel lists every option, selected or not; the row's click handler toggles
                // the option through HandleToggleOption.
                foreach (var option in Options)
                {
                    expanderBuilder.OpenElement(42, "div");
                    expanderBuilder.AddAttribute(43, "class", "d-flex flex-row w-100 gap-2 dropcordion-container");
                    expanderBuilder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => HandleToggleOption(option)));
                    expanderBuilder.AddAttribute(45, "b-3xndc2xf3b");
                    expanderBuilder.OpenComponent<BoundCheckbox>(46);
                    expanderBuilder.AddAttribute(47, "IsChecked", _selectedOptions.Contains(option));
                    expanderBuilder.AddAttribute(48, "OnChange", EventCallback.Factory.Create<bool>(this, () => HandleToggleOption(option)));
                    expanderBuilder.CloseComponent();
                    expanderBuilder.AddMarkupContent(49, "\r\n                    ");
                    expanderBuilder.OpenComponent<Text>(50);
                    expanderBuilder.AddAttribute(51, "DisableMargin", true);
                    expanderBuilder.AddAttribute(52, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(53, option.Label)));
                    expanderBuilder.CloseComponent();
                    expanderBuilder.AddMarkupContent(54, "\r\n                    ");
                    if (OptionExtraTemplate is not null)
                        expanderBuilder.AddContent(55, OptionExtraTemplate(option));
                    expanderBuilder.CloseElement();
                    // A separator follows every row except the last. With three options, indexes 0
                    // and 1 get one and index 2 does not.
                    if (Options.IndexOf(option) < Options.Count - 1)
                    {
                        expanderBuilder.AddMarkupContent(56, "<hr class=\"dropcordion-seperator\" b-3xndc2xf3b>");
                    }
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Sets Placeholder to the localized text for the "Select an Option" key when the
            // component initializes.
            Placeholder = _localizer["Select an Option"].Value;

            // The module is imported only under an in-process runtime such as WebAssembly, because
            // the handler is typed as IJSInProcessObjectReference.
            if (_jsRuntime is IJSInProcessRuntime jsRuntime)
            {
                _handler = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>("import", "/_content/Evberel.Components.Client/Components/Molecules/Dropcordion.razor.js");
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// The current selection decides the direction: a selected option raises OnOptionRemoved
        /// and any other option raises OnOptionSelected; the component itself changes nothing.
        /// </summary>
        private async Task HandleToggleOption((string Label, TValue Value) option)
        {
                if (_selectedOptions.Contains(option))
                    await OnOptionRemoved.InvokeAsync(option);
                else
                    await OnOptionSelected.InvokeAsync(option);
        }

        private async Task HandleOptionRemoved((string Label, TValue Value) option)
        {
                await OnOptionRemoved.InvokeAsync(option);
        }

        public async Task ToggleExpanded()
        {
            // _selectedOptions is null only when Options is null. In that case the click does
            // nothing and the panel stays as it is.
            if (_selectedOptions is null)
                return;

            // The header's JavaScript state follows whether anything is selected, and it is set
            // before the flag flips.
            if (_selectedOptions.Any())
                await SetDropcordionHeader();
            else
                await DeselectDropcordionHeader();

            _expanded = !_expanded;
        }

        /// <summary>
        /// Runs only under an in-process runtime, the same condition under which _handler was
        /// imported.
        /// </summary>
        private async Task SetDropcordionHeader()
        {
            if (_jsRuntime is IJSInProcessRuntime jsRuntime)
                await _handler.InvokeVoidAsync("setSelected", _dropcordion);
        }

        private async Task DeselectDropcordionHeader()
        {
            if (_jsRuntime is IJSInProcessRuntime jsRuntime)
                await _handler.InvokeVoidAsync("setDeselected", _dropcordion);
        }

        /// <summary>
        /// Releases the imported module reference if one was created.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (_handler is not null)
                await _handler.DisposeAsync();
        }
    }
}
