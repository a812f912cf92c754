using Evberel.Ecommerce.Client.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Shared.Helpers
{
    [Obsolete("Superseded by Lazy Wrapper. Do not use this.")]
    public class RefreshingStateComponent<T> : ComponentBase, IDisposable
    {
        private State<T> _state;
        private ActiveStateContext<T> _context;

        public RefreshingStateComponent()
        {
            _context = new ActiveStateContext<T>();
        }

        /// <summary>
        /// Loads the new state's current item into the context at once, so the first render has
        /// data before any Changed event. The state set before is let go, so only the current one
        /// calls back, once.
        /// </summary>
        [Parameter] public TraderX.Core.Shared.Client.StateManagement.State<T> State { get => _state; set {
            if (_state != null)
            {
                _state.Changed -= OnChange;
            }
            _state = value;
            _context.Context = _state.GetItem();

            _state.Changed += OnChange;
        } }

        [Parameter] public RenderFragment<ActiveStateContext<T>> ChildContent { get; set; }

        /// <summary>
        /// Copies the item and the loading and initialized flags from the state, then re-renders so
        /// ChildContent sees them.
        /// </summary>
        public void OnChange()
        {
            _context.Context = _state.GetItem();
            _context.Loading = _state.IsLoading;
            _context.Initialized = _state.IsInitialized;

            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);

            if (_context != null)
            {
                builder.AddContent(0, ChildContent, _context);
            }

        }

        public void Dispose()
        {
            // Detaches from Changed so the state stops calling back into a removed component.
            _state.Changed -= OnChange;
        }
    }
}
