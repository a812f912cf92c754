/*
 * Shows the parent's list of event series and forwards the user's choice back to the parent. On
 * initialization it reads two event settings from the bootstrap info: whether fully booked events
 * are shown, and the message to show when there are no events. The list, the selected series and
 * the loading flag all come in as parameters, and the list defaults to empty. A selected series id
 * goes back to the parent through OnEventSelection.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components
{
    public partial class EventSeriesSelector
    {
        
        [Inject]
        private BootstrapService _bootstrapService { get; set; }

        [Inject]
        private IEvberelBannerService _bannerService { get; set; }

        [Inject]
        private IStringLocalizer<EventSeriesSelector> _localizer { get; set; }

        [Parameter]
        public string ProductName { get; set; }
        [Parameter]
        public int ProductId { get; set; }
        [Parameter]
        public int VariantId { get; set; }
        [Parameter]
        public bool ExpandCards { get; set; } = true;
        [Parameter, EditorRequired]
        public EventSeriesResponse SelectedEventSeries { get; set; }
        [Parameter]
        public EventCallback<int?> OnEventSelection { get; set; }
        [Parameter]
        public List<EventSeriesResponse> EventSeriesList { get; set; } = new List<EventSeriesResponse>();
        /// <summary>
        /// Set once when the component is created, so the value stays fixed for the component's
        /// lifetime and does not advance while it is displayed.
        /// </summary>
        private DateTime _currentDate = DateTime.Now;

        [Parameter]
        public bool IsLoading { get; set; }

        private bool _shouldDisplayFullyBookedEvents;
        private string _noEventsMessaging = "";
        protected override async Task OnInitializedAsync()
        {
            // The settings are read only here, during initialization, so a later parameter update
            // does not read them again.
            var bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            _shouldDisplayFullyBookedEvents = bootstrapInfo.EventSettings.DisplaySoldOutEvents;
            _noEventsMessaging = bootstrapInfo.EventSettings.EmptyEventSeriesMessaging;
            await base.OnInitializedAsync();
        }


        /// <summary>
        /// The int id is widened to int? for the callback, and awaiting the call lets the parent's
        /// handler finish before this method completes.
        /// </summary>
        private async Task HandleEventSeriesSelection(int id)
        {
            await OnEventSelection.InvokeAsync(id);
        }
    }
}
