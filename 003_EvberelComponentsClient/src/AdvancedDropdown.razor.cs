/*
 * Renders a generic dropdown whose options are keyed by fresh GUID strings, so a change event
 * carries a string key that is mapped back to its item and passed to ItemSelected. With an
 * in-process JS runtime, it imports a companion JS module and registers a click handler with the
 * component id and a .NET reference, so the script can call Close to shut the list. ToggleOpen and
 * Close flip the open flag that picks the active CSS class. Selection is never stored here; each
 * check asks the IsSelected delegate. DisposeAsync unregisters the handler and releases both
 * references.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Evberel.Components.Client;

public partial class AdvancedDropdown<TItem>
{
    private bool _isOpen;
    /// <summary>
    /// Null until OnParametersSet runs, or whenever Items is null; each key is a new GUID string.
    /// </summary>
    private Dictionary<string, TItem>? _items;

    private ElementReference _customDropdownReference;
    private IJSInProcessObjectReference? _handler;
    private DotNetObjectReference<AdvancedDropdown<TItem>>? _dotnetReference;
    /// <summary>
    /// Set first thing in DisposeAsync and read after the module import await, so registration is
    /// skipped if disposal started during the import.
    /// </summary>
    private bool _disposing;

    private string _customSelectClass => _isOpen
        ? "advanced-dropdown__custom-select--active"
        : "";

    [Inject] private IJSRuntime _jsRuntime { get; set; } = null!;

    [Parameter]
    public string PlaceholderText { get; set; } = "Select...";
    [Parameter, EditorRequired] 
    public RenderFragment<TItem> ItemTemplate { get; set; } = null!;

    [Parameter]
    public RenderFragment<TItem>? SelectedTemplate { get; set; }

    [Parameter, EditorRequired] public List<TItem> Items { get; set; } = null!;
    [Parameter, EditorRequired] public EventCallback<TItem> ItemSelected { get; set; }
    [Parameter, EditorRequired] public Func<TItem, bool> IsSelected { get; set; } = null!;

    [Parameter]
    public Func<TItem, bool>? IsDisabled { get; set; }

    [Parameter]
    public bool HideSelectedIcon { get; set; }

    [Parameter]
    public bool UsePrimaryColorSelect { get; set; }

    [Parameter]
    public bool Border { get; set; }

    [Parameter]
    public int? NumberOfItemsToDisplay { get; set; }

    /// <summary>
    /// Unique per instance; sent to the script and compared in Close so a call aimed at another
    /// dropdown is ignored.
    /// </summary>
    private string _componentId = $"AdvancedDropdown{Guid.NewGuid().ToString()}";

    protected override async Task OnInitializedAsync()
    {
        // On other runtimes _handler stays null, no script handler exists, and DisposeAsync skips
        // the script cleanup.
        if (_jsRuntime is IJSInProcessRuntime)
        {
            _dotnetReference = DotNetObjectReference.Create(this);

            _handler = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>(
                 "import",
                 $"/_content/Evberel.Components.Client/Components/Molecules/AdvancedDropdown.razor.js");
            
            if (!_disposing)
            {
                await _handler.InvokeVoidAsync("AddDropdownClickHandler", _customDropdownReference, _componentId, _dotnetReference);
            }
        }

        await base.OnInitializedAsync();
    }

    protected override void OnParametersSet()
    {
        // Keys are regenerated on every parameter set, so a key from an earlier render no longer
        // matches and that selection is ignored. For example, three Items give three entries with
        // distinct keys, even if two items are equal.
        _items = Items?.ToDictionary(_ => Guid.NewGuid().ToString(), i => i);
        base.OnParametersSet();
    }
    
    private void HandleItemChanged(ChangeEventArgs e)
    {
        HandleKeySelected(e.Value?.ToString());
    }

    /// <summary>
    /// Does nothing for a null or blank key, when there are no items, or when the key is unknown.
    /// </summary>
    private async void HandleKeySelected(string? key)
    {
        if (string.IsNullOrWhiteSpace(key) || _items is null)
        {
            return;
        }

        if (_items.TryGetValue(key, out var item))
        {
            await ItemSelected.InvokeAsync(item);
        }
    }

    [JSInvokable]
    public void Close(string id)
    {
        if (id != _componentId)
        {
            return;
        }

        _isOpen = false;
        StateHasChanged();
    }

    private void ToggleOpen()
    {
        _isOpen = !_isOpen;
        StateHasChanged();
    }

    /// <summary>
    /// False when either the items or the delegate is null; otherwise true as soon as the delegate
    /// accepts one item.
    /// </summary>
    private bool IsAnyItemSelected()
    {
        return _items is not null &&
               IsSelected is not null &&
               _items.Any(i => IsSelected.Invoke(i.Value));
    }

    private TItem? GetSelectedItem()
    {
        if (_items is null || IsSelected is null)
        {
            return default(TItem);
        }

        // When nothing matches, FirstOrDefault yields a default pair, so its Value is
        // default(TItem).
        return _items.FirstOrDefault(i => IsSelected.Invoke(i.Value)).Value;
    }

    private bool IsItemSelected(TItem item)
    {
        return IsSelected?.Invoke(item) ?? false;
    }

    private bool IsItemDisabled(TItem item)
    {
        return IsDisabled?.Invoke(item) ?? false;
    }
    
    /// <summary>
    /// The order matters: the flag is set before anything else, the script handler is removed while
    /// the module is still usable, and only then are the module and the .NET reference released.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _disposing = true;
        if (_handler is not null)
        {
            await _handler.InvokeVoidAsync("RemoveDropdownClickHandler", _componentId);
            await _handler.DisposeAsync();
        }

        _dotnetReference?.Dispose();
    }
}
