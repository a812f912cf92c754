/*
 * Wraps a dialog element whose opening and closing are handled by a JavaScript module imported
 * once at initialization. The IsOpen parameter drives the dialog: each parameter update compares
 * it with the last state acted on and calls showDialog or closeDialog through the module on the
 * dialog element reference. GetClasses derives the CSS class string from which fragments were
 * supplied and the fullscreen option. Dispose releases the module.
 */
using BlazorPro.BlazorSize;
using Evberel.Components.Client.Components.Atoms;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Evberel.Components.Client
{
    public partial class Dialog : ComponentBase, IDisposable
    {
        /// <summary>
        /// Decides when GetClasses adds the "fullscreen" class: Always forces it, Never leaves it
        /// out, and Auto adds it only while _isSmallScreen is true.
        /// </summary>
        public enum FullScreenOptions
        {
            Auto,
            Never,
            Always
        }

        [Inject]
        IJSRuntime _jsRuntime { get; set; } = null!;

        /// <summary>
        /// Last open state acted on, so JavaScript is called only when IsOpen actually changes.
        /// </summary>
        private bool _isOpen;

        [Parameter, EditorRequired]
        public bool IsOpen { get; set; }

        [Parameter]
        public EventCallback OnRequestClose { get; set; }

        [Parameter]
        public RenderFragment? Header { get; set; }

        [Parameter, EditorRequired]
        public RenderFragment Body { get; set; } = null!;

        [Parameter]
        public RenderFragment? Actions { get; set; }

        [Parameter]
        public FullScreenOptions Fullscreen { get; set; } = FullScreenOptions.Auto;

        private ElementReference _dialogRef { get; set; }
        private IJSInProcessObjectReference? _jsModule { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var module = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>("import", "/_content/Evberel.Components.Client/Components/Molecules/Dialog.razor.js");
                _jsModule = module;

            await base.OnInitializedAsync();
        }

        private bool _isSmallScreen;

        /// <summary>
        /// For example, with no Header, an Actions fragment and Fullscreen set to Always, the
        /// result is "no-header fullscreen"; with nothing to add it is an empty string.
        /// </summary>
        private string GetClasses()
        {
            var classes = new List<string>();

            if (Header == null)
                classes.Add("no-header");

            if (Actions == null)
                classes.Add("no-actions");

            if (Fullscreen == FullScreenOptions.Always || (Fullscreen == FullScreenOptions.Auto && _isSmallScreen))
                classes.Add("fullscreen");
            
            return string.Join(" ", classes);
        }

        protected override async Task OnParametersSetAsync()
        {
            // Re-renders that pass the same IsOpen value make no JavaScript call.
            if (IsOpen != _isOpen)
            {
                _isOpen = IsOpen;

                if (_isOpen)
                    await ShowDialog();
                else
                    await CloseDialog();
            }
            await base.OnParametersSetAsync();
        }

        private async Task ShowDialog()
        {
            // If the module import has not finished, the call is skipped without error.
            if (_jsModule == null) return;
            await _jsModule.InvokeVoidAsync("showDialog", _dialogRef);
        }

        private async Task CloseDialog()
        {
            if (_jsModule == null) return;
            await _jsModule.InvokeVoidAsync("closeDialog", _dialogRef);
        }

        /// <summary>
        /// Exposed to JavaScript callers; it only notifies the parent, and the dialog is closed
        /// from C# only when the parent then sets IsOpen to false.
        /// </summary>
        [JSInvokable]
        private async Task RequestDialogClose() => await OnRequestClose.InvokeAsync();

        /// <summary>
        /// Does nothing if the module was never imported.
        /// </summary>
        public void Dispose() => _jsModule?.Dispose();
    }
}
