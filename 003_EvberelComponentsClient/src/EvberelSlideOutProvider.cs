/*
 * Hosts at most one slide-out panel for the slide-out service, using the same request, dismiss and
 * replace cycle as the modal provider. A request stores its component, parameters and result
 * source and renders a Slideout around a DynamicComponent. Closing marks the panel dismissing,
 * waits, then completes the caller and clears state. A panel can also be closed from outside,
 * either by a service close request whose ShouldClose accepts the current request, or by any
 * navigation when the request sets DismissOnNavigation. A request with PushContent also injects a
 * style rule that makes room beside the panel.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Evberel.Components.Shared;

namespace Evberel.Components.Client
{
    public class EvberelSlideOutProvider : ComponentBase, IDisposable
    {
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IEvberelSlideOutService _evberelSlideoutService { get; set; }
        
        private TaskCompletionSource<SlideOutResult> _source;
        private SlideOutRequest? _request;
        private SlideoutInstance _instance;
        private bool _dismissing;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "data-context", "evberel-slideout-provider");
            if (_request.HasValue)
            {
                // The push style is emitted only while the panel is open and not closing, so
                // content shifts back as soon as dismissal starts rather than after the delay.
                if (!_dismissing && _request.Value.PushContent)
                {
                    // On viewports at least 1352px wide, elements with class slideout-accommodator
                    // get a right margin equal to the --evberel-slide-out-max-width variable minus
                    // 16px.
                    builder.AddMarkupContent(2, "<style>@media (min-width: 1352px) {\r\n                    .slideout-accommodator {\r\n                        margin-right: calc(var(--evberel-slide-out-max-width) - 16px);\r\n                    }\r\n                }\r\n            </style>");
                }

                builder.OpenComponent<CascadingValue<SlideoutInstance>>(3);
                builder.AddAttribute(4, "Value", _instance);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(slideoutBuilder =>
                {
                    slideoutBuilder.OpenComponent<Slideout>(6);
                    slideoutBuilder.AddAttribute(7, "Dismissing", _dismissing);
                    slideoutBuilder.AddAttribute(8, "SlideOutInstance", _instance);
                    slideoutBuilder.AddAttribute(9, "SlideOutRequest", _request.Value);
                    slideoutBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<DynamicComponent>(11);
                        contentBuilder.AddAttribute(12, "Type", _request.Value.Component);
                        contentBuilder.AddAttribute(13, "Parameters", _request.Value.Parameters);
                        contentBuilder.CloseComponent();
                    }));
                    slideoutBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            _evberelSlideoutService.SlideOutRequested += EvberelSlideOutServiceOnSlideOutRequested;
            _evberelSlideoutService.SlideOutCloseRequested += EvberelSlideoutServiceOnSlideOutCloseRequested;
            // Three subscriptions, each removed again in Dispose.
            _navigationManager.LocationChanged += NavigationManagerOnLocationChanged;

            base.OnInitialized();
        }

        private void EvberelSlideoutServiceOnSlideOutCloseRequested(object sender, SlideOutCloseRequest closeRequest)
        {
            // With no open panel, close requests are ignored; otherwise the close request decides
            // through ShouldClose whether it targets the current panel.
            if (_request != null && closeRequest.ShouldClose(_request.Value))
            {
                CloseSlideout();
            }
        }

        private void NavigationManagerOnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            // Any location change closes a panel that opted in, and that close reports a cancelled
            // result.
            if (_request is {DismissOnNavigation: true})
            {
                CloseSlideout();
            }
        }

        private void EvberelSlideOutServiceOnSlideOutRequested(object sender, SlideOutRequestSource request)
        {
            // A panel being replaced while open reports a cancelled result, once the new one is
            // set; one already closing is completed by its pending removal.
            var replaced = _dismissing ? null : _source;
            _source = request.Source;
            _request = request.Request;
            _dismissing = false;
            // Cancel and Close each bind to the CloseSlideout overload that matches the delegate
            // type of that property.
            _instance = new SlideoutInstance
            {
                Cancel = CloseSlideout,
                Close = CloseSlideout
            };
            StateHasChanged();
            replaced?.TrySetResult(new SlideOutResult(null, true));
        }

        /// <summary>
        /// Public cancel path, also used for service close requests and navigation. A second call
        /// made while dismissing is ignored.
        /// </summary>
        public void CloseSlideout() 
        {
            if(_dismissing)
                return;

            _dismissing = true;
            StateHasChanged();
            RemoveSlideout(null, true);
        }

        /// <summary>
        /// Close path that carries the panel's result, with wasCancelled set to false.
        /// </summary>
        private void CloseSlideout(object result)
        {
            if (_dismissing)
                return;

            _dismissing = true;
            StateHasChanged();
            RemoveSlideout(result, false);
        }

        private async void RemoveSlideout(object result, bool wasCancelled)
        {
            // Captured before the 200 ms delay, so the right caller is completed even if a new
            // request replaces _source in the meantime.
            var source = _source;
            await Task.Delay(200);
            source?.TrySetResult(new SlideOutResult(result, wasCancelled));
            // A request that arrived during the delay now owns the state, so it is left in place.
            if (_source != source)
                return;
            _request = null;
            _source = null;
            _instance = null;
            _dismissing = false;
            StateHasChanged();
        }

        /// <summary>
        /// Detaches the three handlers added in OnInitialized.
        /// </summary>
        public void Dispose()
        {
            _evberelSlideoutService.SlideOutRequested -= EvberelSlideOutServiceOnSlideOutRequested;
            _evberelSlideoutService.SlideOutCloseRequested -= EvberelSlideoutServiceOnSlideOutCloseRequested;
            _navigationManager.LocationChanged -= NavigationManagerOnLocationChanged;
        }
    }
}
