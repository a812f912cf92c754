/*
 * Renders a multi-select dropdown that shows the chosen keys of Items as removable chips and lists
 * every item with a checkbox in a panel below. Each selection change edits or replaces
 * SelectedItems, then raises SelectedItemsChanged and ChipSelected. _isOpen decides whether the
 * panel is shown, and every handler that changes it leads to a re-render. After the first render
 * on an in-process JS runtime, a script module gets the root element, this instance's id and a
 * .NET reference. DisposeAsync later uses that id to remove the handler again.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace Evberel.Ecommerce.Client.Shared.Components;

public class ChipMultiSelect : ComponentBase, IAsyncDisposable
{
    [Inject] private IStringLocalizer<ChipMultiSelect> _localizer { get; set; } = null!;
    [Inject] private IJSRuntime _jsRuntime { get; set; } = null!;
    [Parameter] public Dictionary<int, string> Items { get; set; } = new();
    [Parameter] public List<int> SelectedItems { get; set; } = new();
    [Parameter] public EventCallback<List<int>> SelectedItemsChanged { get; set; }
    [Parameter] public EventCallback ChipSelected { get; set; }
    /// <summary>
    /// Shows or hides the options panel; ToggleOpen, Close, RemoveItem and ClearSelection change
    /// it.
    /// </summary>
    private bool _isOpen;
    [Parameter] public string PlaceholderText { get; set; } = null!;
    [Parameter] public string? Class { get; set; }
    private ElementReference _dropdown;
    /// <summary>
    /// Combines the fixed prefix with a new Guid so each instance has its own id, which pairs the
    /// registration in OnAfterRenderAsync with the removal in DisposeAsync.
    /// </summary>
    private string _componentId = $"ChipMultiSelect" + Guid.NewGuid();

    /// <summary>
    /// Stays null unless the module import in OnAfterRenderAsync succeeded, and DisposeAsync checks
    /// for that before calling into it.
    /// </summary>
    private IJSInProcessObjectReference? _handler;
    private DotNetObjectReference<ChipMultiSelect>? _dotnetReference;


    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs once, and only when the runtime is in-process; on any other runtime no handler is
        // registered and _handler stays null.
        if (firstRender && _jsRuntime is IJSInProcessRuntime)
        {
            try
            {
                // Close is the only [JSInvokable] member, so it is what the script can call
                // through this reference.
                _dotnetReference = DotNetObjectReference.Create(this);
                // The module path is built from the class name, so renaming the class also changes
                // which script file is loaded.
                var module = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>("import", $"./Shared/Components/{nameof(ChipMultiSelect)}.razor.js");
                _handler = module;
                // _dropdown has been captured by this point because the root div was rendered
                // before this first after-render call.
                await _handler.InvokeVoidAsync("AddDropdownClickHandler", _dropdown, _componentId, _dotnetReference);
            }
            catch
            {
                // Pre-render
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "chip-multi-select " + Class);
        __builder.AddAttribute(2, "b-4oi5focbwg");
        __builder.AddElementReferenceCapture(3, (__value) => { _dropdown = __value; });
        __builder.OpenElement(4, "button");
        __builder.AddAttribute(5, "class", "chip-multi-select__custom-select text");
        __builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleOpen));
        __builder.AddAttribute(7, "b-4oi5focbwg");
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "chip-multi-select__custom-select--placeholder chip-multi-select__grid");
        __builder.AddAttribute(10, "b-4oi5focbwg");
        __builder.OpenElement(11, "div");
        // The active modifier class only changes styling; the chips themselves are always
        // rendered.
        __builder.AddAttribute(12, "class", "chip-multi-select__chip-area " + (_isOpen ? "chip-multi-select__chip-area--active" : ""));
        __builder.AddAttribute(13, "b-4oi5focbwg");
        // A non-empty list whose ids are all missing from Items shows neither chips nor the
        // placeholder.
        if (SelectedItems.Any())
        {
            foreach (var item in SelectedItems)
            {
                // Ids with no entry in Items give null here and are skipped, so no chip appears
                // for them.
                var selectedItem = Items.GetValueOrDefault(item);
                if (selectedItem is not null)
                {
                    __builder.OpenElement(14, "div");
                    __builder.AddAttribute(15, "class", "chip-multi-select__chip align-items-center m-1");
                    __builder.AddAttribute(16, "b-4oi5focbwg");
                    __builder.OpenComponent<Text>(17);
                    __builder.AddAttribute(18, "Typography", Typography.Body2);
                    __builder.AddAttribute(19, "Class", "text-nowrap");
                    __builder.AddAttribute(20, "DisableMargin", true);
                    __builder.AddAttribute(21, "ChildContent", (RenderFragment)((__builder2) =>
                    {
                        __builder2.AddContent(22, selectedItem);
                    }));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(23, "\r\n                            ");
                    __builder.OpenComponent<IconButton>(24);
                    __builder.AddAttribute(25, "Markup", "<path fill=\"currentColor\" d=\"M.3 1.7A1 1 0 1 1 1.7.3L12 10.58 22.3.29a1 1 0 0 1 1.4 1.42L13.42 12l10.3 10.3a1 1 0 0 1-1.42 1.4L12 13.42 1.7 23.71a1 1 0 0 1-1.4-1.42L10.58 12 .29 1.7Z\"/>");
                    __builder.AddAttribute(26, "Size", 10);
                    // The lambda captures this iteration's item, so each chip's button removes its
                    // own id.
                    __builder.AddAttribute(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveItem(item)));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
            }
        }
        else
        {
            __builder.AddContent(28, PlaceholderText);
        }
        __builder.CloseElement();
        __builder.AddMarkupContent(29, "\r\n            ");
        __builder.OpenElement(30, "div");
        __builder.AddAttribute(31, "class", "chip-multi-select__action-area d-flex justify-content-center align-items-center");
        __builder.AddAttribute(32, "b-4oi5focbwg");
        // The clear-all icon only appears when at least one id is selected.
        if (SelectedItems.Any())
        {
            __builder.OpenComponent<IconButton>(33);
            __builder.AddAttribute(34, "Markup", "<path fill=\"currentColor\" d=\"M.3 1.7A1 1 0 1 1 1.7.3L12 10.58 22.3.29a1 1 0 0 1 1.4 1.42L13.42 12l10.3 10.3a1 1 0 0 1-1.42 1.4L12 13.42 1.7 23.71a1 1 0 0 1-1.4-1.42L10.58 12 .29 1.7Z\"/>");
            __builder.AddAttribute(35, "Size", 14);
            __builder.AddAttribute(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSelection));
            __builder.CloseComponent();
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(37, "\r\n    ");
        __builder.OpenElement(38, "div");
        __builder.AddAttribute(39, "class", "position-relative");
        __builder.AddAttribute(40, "b-4oi5focbwg");
        __builder.OpenElement(41, "div");
        // The panel is hidden with a CSS class and not removed, so its options stay in the DOM
        // while closed.
        __builder.AddAttribute(42, "class", "chip-multi-select__options " + (_isOpen ? "d-block" : "d-none"));
        __builder.AddAttribute(43, "b-4oi5focbwg");
        if (Items is not null)
        {
            __builder.OpenElement(44, "div");
            __builder.AddAttribute(45, "class", "chip-multi-select__option d-flex justify-content-between");
            __builder.AddAttribute(46, "b-4oi5focbwg");
            __builder.OpenComponent<Button>(47);
            __builder.AddAttribute(48, "Size", ButtonSize.Small);
            __builder.AddAttribute(49, "Type", ButtonType.Button);
            __builder.AddAttribute(50, "Variant", Variant.Link);
            __builder.AddAttribute(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SelectAll));
            __builder.AddAttribute(52, "CssClass", "p-0 bg-transparent text-primary");
            __builder.AddAttribute(53, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(54, _localizer["Select All"]);
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(55, "\r\n                    ");
            __builder.OpenComponent<Button>(56);
            __builder.AddAttribute(57, "Size", ButtonSize.Small);
            __builder.AddAttribute(58, "Type", ButtonType.Button);
            __builder.AddAttribute(59, "Variant", Variant.Link);
            __builder.AddAttribute(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSelection));
            __builder.AddAttribute(61, "CssClass", "p-0 bg-transparent text-primary");
            __builder.AddAttribute(62, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(63, _localizer["Clear"]);
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(64, "<hr class=\"chip-multi-select__divider\" b-4oi5focbwg>");
            foreach (var item in Items)
            {
                __builder.OpenElement(65, "div");
                __builder.AddAttribute(66, "class", "chip-multi-select__option d-flex justify-content-between");
                // The whole row is the click target, and the checkbox below only shows the state.
                // Clicking a row toggles its key.
                __builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSelected(item.Key)));
                __builder.AddAttribute(68, "b-4oi5focbwg");
                __builder.OpenComponent<Text>(69);
                __builder.AddAttribute(70, "Typography", Typography.Body2);
                __builder.AddAttribute(71, "DisableMargin", true);
                __builder.AddAttribute(72, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(73, item.Value ?? "");
                }));
                __builder.CloseComponent();
                __builder.AddMarkupContent(74, "\r\n                        ");
                __builder.OpenComponent<BasicCheckbox>(75);
                // The checkbox reflects whether SelectedItems contains the key at render time.
                __builder.AddAttribute(76, "Value", (bool?)SelectedItems.Contains(item.Key));
                __builder.CloseComponent();
                __builder.CloseElement();
                // Adds a divider after every item except the last key. For keys 1, 2, 3, dividers
                // follow 1 and 2. Last() walks the keys again on each pass.
                if (item.Key != Items.Keys.Last())
                {
                    __builder.AddMarkupContent(77, "<hr class=\"chip-multi-select__divider\" b-4oi5focbwg>");
                }
            }
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    private void HandleItemChanged(ChangeEventArgs e)
    {
        if (int.TryParse(e.Value?.ToString(), out var itemToChange))
        {
            HandleSelected(itemToChange);
        }
    }

    /// <summary>
    /// Toggles one key: adds it if absent, removes it if present. It edits the list instance the
    /// parent passed in place before notifying.
    /// </summary>
    private void HandleSelected(int item)
    {
        if (!SelectedItems.Contains(item))
        {
            SelectedItems.Add(item);
        }
        else
        {
            SelectedItems.Remove(item);
        }

        // Neither callback is awaited, so the handler returns before the parent's handlers finish.
        SelectedItemsChanged.InvokeAsync(SelectedItems);
        // Passes the list as the argument, while RemoveItem, ClearSelection and SelectAll invoke
        // ChipSelected with none.
        ChipSelected.InvokeAsync(SelectedItems);
    }

    private void RemoveItem(int item)
    {
        // Removing a chip opens the panel, or keeps it open.
        _isOpen = true;
        if (SelectedItems.Contains(item))
        {
            SelectedItems.Remove(item);
        }

        // Notifies even when the id was not in the list.
        SelectedItemsChanged.InvokeAsync(SelectedItems);
        ChipSelected.InvokeAsync();
    }

    private void ClearSelection()
    {
        _isOpen = true;
        // Assigns a new empty list instead of clearing, so the list object the parent passed keeps
        // its contents and the parent gets the new one through SelectedItemsChanged.
        SelectedItems = new();
        SelectedItemsChanged.InvokeAsync(SelectedItems);
        ChipSelected.InvokeAsync();
    }

    private void SelectAll()
    {
        // Selects every key in the dictionary's enumeration order and leaves _isOpen unchanged.
        SelectedItems = Items.Keys.ToList();
        SelectedItemsChanged.InvokeAsync(SelectedItems);
        ChipSelected.InvokeAsync();
    }

    private void ToggleOpen()
    {
        _isOpen = !_isOpen;
        // Re-renders right away so the panel's d-block/d-none class follows the new state.
        StateHasChanged();
    }
    
    /// <summary>
    /// Closes the panel when called through the .NET reference passed to the script.
    /// StateHasChanged is needed because this path starts outside the component's own event
    /// callbacks.
    /// </summary>
    [JSInvokable]
    public void Close()
    {
        _isOpen = false;
        StateHasChanged();
    }
    
    public async ValueTask DisposeAsync()
    {
        // Removes the handler by _componentId before disposing the module. If either JS call
        // throws, the .NET reference disposal after it is skipped, and the exception is swallowed.
        try
        {
            if (_handler is not null)
            {
                await _handler.InvokeVoidAsync("RemoveDropdownClickHandler", _componentId);
                await _handler.DisposeAsync();
            }

            _dotnetReference?.Dispose();
        }
        catch
        {
            // Avoids server-side pre-render issues
        }
    }
}
